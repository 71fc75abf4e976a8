/*
 * Reads a parking subrecord header from an airport record through a shared BinaryReader, then
 * turns each parking entry that follows into a BglParkingData. The constructor consumes the id,
 * size and count fields at once. extractParkings must therefore be called next, while the reader
 * still sits at the first entry. The header id chooses between AirportParkingSubRecord and its
 * _FSX variant for every entry.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace sz.BglAnalyserJF {
    class AirportParkingRecord {

        private BinaryReader _reader;

        private UInt16 _id;
        private UInt32 _size;
        private UInt16 _nrParkings;


        public AirportParkingRecord(BinaryReader reader) {
            _reader = reader;
            decompileHeader();
        }

        /// <summary>
        /// Reads a two-byte id, a four-byte size and a two-byte count, in that order. Any id other
        /// than the two parking kinds throws FileLoadException before the size is read.
        /// </summary>
        protected void decompileHeader() {
            _id = _reader.ReadUInt16();
            if ((_id != (UInt16)AirportRecord.SubrecordType.Parking) && (_id != (UInt16)AirportRecord.SubrecordType.Parking_FSX)) {
                String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "Id", "0x" + ((UInt16)AirportRecord.SubrecordType.Parking).ToString("X02") + " or 0x" + ((UInt16)AirportRecord.SubrecordType.Parking_FSX).ToString("X02"), "0x" + _id.ToString("X02"));
                FileLoadException e = new FileLoadException(exceptionStr);
                throw e;
            }
            _size = _reader.ReadUInt32();
            _nrParkings = _reader.ReadUInt16();
        }


        /// <summary>
        /// Appends nrParkings entries to parkingList, and each subrecord constructor moves the
        /// reader past its entry. With a count of zero, nothing is read or added.
        /// </summary>
        public void extractParkings(List<BglParkingData> parkingList) {
            for (int i = 0; i < nrParkings; i++) {
                AirportParkingSubRecord data = null;
                switch ((AirportRecord.SubrecordType)id) {
                    case AirportRecord.SubrecordType.Parking:
                        data = new AirportParkingSubRecord(_reader);
                        break;
                    case AirportRecord.SubrecordType.Parking_FSX:
                        data = new AirportParkingSubRecord_FSX(_reader);
                        break;

                }
                BglParkingData pdata = new BglParkingData(data);
                parkingList.Add(pdata);
            }
        }

   //Record Type	    &1 - 2	ID_PARKING (0x001B)
   //General Features	&3 - 6	Record Size
   //Record-Specific Data	&7 - 8	Number of Parkings

        public UInt16 id {
            get {
                return _id;
            }
        }

        public UInt32 size {
            get {
                return _size;
            }
        }

        public UInt16 nrParkings {
            get {
                return _nrParkings;
            }
        }

    }
}

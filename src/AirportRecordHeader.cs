/*
 * Reads the fixed part of an airport record from a BinaryReader standing at the record's start,
 * checks its id and keeps size, position, altitude and the coded ICAO as raw integers. The
 * constructor leaves the reader at the first subrecord, and the getters convert the raw values
 * through BglConverter each time they are read.
 */
using System;
using System.IO;

namespace sz.BglAnalyserJF {
    class AirportRecordHeader {

        /// <summary>
        /// The constructor reads 44 of these bytes (2 id, 4 size, 6 skipped, 12 position, 16
        /// skipped, 4 ICAO), and the final seek passes over the last 12.
        /// </summary>
        private const int fixedPartSize = 0x38;

        private UInt16 _id;
        private UInt32 _size;
        private Int32 _longitude;
        private Int32 _latitude;
        private Int32 _altitude;
        private UInt32 _ICAOCoded;

        public AirportRecordHeader(BinaryReader reader) {
            long pos = reader.BaseStream.Position;

            _id = reader.ReadUInt16();
            // Both ids are read with the same layout. Any other id throws FileLoadException naming
            // the id found, such as "0x05".
            if ((_id != 0x03) && (_id != 0x3c)) {
                String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "Id", "0x" + 0x03.ToString("X02") + " or 0x" + 0x3c.ToString("X02"), "0x" + _id.ToString("X02"));
                FileLoadException e = new FileLoadException(exceptionStr);
                throw e;
            }
            _size = reader.ReadUInt32();

            //skip the numbers of subrecords
            reader.BaseStream.Seek(6, SeekOrigin.Current);
            _longitude = reader.ReadInt32();
            _latitude = reader.ReadInt32();
            _altitude = reader.ReadInt32();

            //skip tower position and magnetic variation
            reader.BaseStream.Seek(16, SeekOrigin.Current);
            _ICAOCoded = reader.ReadUInt32();

            //jump to the first subrecord
            reader.BaseStream.Seek(pos + fixedPartSize, SeekOrigin.Begin);
        }

        public UInt32 size {
            get {
                return _size;
            }
        }

        public String ICAO {
            get {
                return BglConverter.icao(_ICAOCoded, 5);
            }
        }

        public double longitude {
            get {
                return BglConverter.longitude(_longitude);
            }
        }

        public double latitude {
            get {
                return BglConverter.latitude(_latitude);
            }
        }

        public double altitude {
            get {
                return BglConverter.elevation(_altitude);
            }
        }
    }
}

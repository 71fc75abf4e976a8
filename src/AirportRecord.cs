/*
 * Turns one airport record into a BglAirportData and adds it to the collection under its ICAO
 * code. The fixed header is read first. The subrecords that follow it, up to the size the header
 * gives, are sent by id to the runway, parking or delete parsers.
 */
using System;
using System.IO;

namespace sz.BglAnalyserJF {
    class AirportRecord {

        public enum SubrecordType : ushort {
            Runway = 0x04,
            Parking = 0x1B,
            DeleteAirport = 0x33,
            Parking_FSX = 0x3D
        }

        private BinaryReader _reader;

        public AirportRecord(BinaryReader reader) {
            _reader = reader;
        }

        public void extractAirportData(DirAirportData airports) {
            long startPos = _reader.BaseStream.Position;
            AirportRecordHeader header = new AirportRecordHeader(_reader);
            BglAirportData airport = new BglAirportData(header);

            //subrecords follow the fixed part up to the end of the record, each passed by its size
            long subrecordPos = _reader.BaseStream.Position;
            while (subrecordPos < startPos + header.size) {
                SubrecordType id = (SubrecordType)_reader.ReadUInt16();
                UInt32 size = _reader.ReadUInt32();
                // Rewinds to the subrecord start so each parser reads the id and size itself.
                _reader.BaseStream.Seek(subrecordPos, SeekOrigin.Begin);
                switch (id) {
                    case SubrecordType.Runway:
                        new AirportRunwayHeader(_reader).extractRunways(airport.runwayList);
                        break;
                    case SubrecordType.Parking:
                    case SubrecordType.Parking_FSX:
                        new AirportParkingRecord(_reader).extractParkings(airport.ParkIx);
                        break;
                    case SubrecordType.DeleteAirport:
                        airport.delIx.Add(new BglDeleteData(new AirportDeleteRecord(_reader)));
                        break;
                }
                // The position moves on by the stored size, however much the parser read, so
                // unknown ids are skipped. For example, a record at 1000 with size 200 stops the
                // loop once subrecordPos reaches 1200.
                subrecordPos += size;
                _reader.BaseStream.Seek(subrecordPos, SeekOrigin.Begin);
            }

            airports.Add(airport.ICAO, airport);
        }
    }
}

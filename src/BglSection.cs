/*
 * Reads one section pointer of a BGL file. When the pointer's type matches, every record of that
 * section is passed to a namelist, ILS or airport parser. The constructor saves the position just
 * after the pointer so the next pointer can be read from there.
 */
using System;
using System.IO;

namespace sz.BglAnalyserJF {
    class BglSection {

        private BinaryReader _reader;
        private BglSectionPointer _pointer;
        private long _nextPointerPos;

        public BglSection(BinaryReader reader) {
            _reader = reader;
            _pointer = new BglSectionPointer(reader);
            _nextPointerPos = reader.BaseStream.Position;
        }

        public void extractNamelist(DirNamelist namelist) {
            if (_pointer.type != (UInt32)BglSectionPointer.Type.Namelist) {
                return;
            }
            forEachRecord(delegate { new NamelistRecord(_reader).extractNamelist(namelist); });
        }

        public void extractIlsData(DirIls ilsData) {
            if (_pointer.type != (UInt32)BglSectionPointer.Type.ILS) {
                return;
            }
            forEachRecord(delegate {
                IlsData data = new IlsRecord(_reader).extractIlsData();
                if (data != null) {
                    // ILS entries are keyed by airport ident and ILS ident joined with an
                    // underscore, so KSEA and ISEA give KSEA_ISEA; null results are not added.
                    ilsData.Add(data.airportIcao + "_" + data.ilsIcao, data);
                }
            });
        }

        public void extractAirportData(DirAirportData airports) {
            if ((_pointer.type != (UInt32)BglSectionPointer.Type.Airport) && (_pointer.type != (UInt32)BglSectionPointer.Type.Airport_FSX)) {
                return;
            }
            forEachRecord(delegate { new AirportRecord(_reader).extractAirportData(airports); });
        }

        //reads the records of all section headers of this pointer, each from its start to start + its size,
        //and leaves the reader just after the pointer
        private void forEachRecord(Action extractRecord) {
            _reader.BaseStream.Seek(_pointer.offset, SeekOrigin.Begin);
            // All headers are read before any record, because seeking to the records moves the
            // reader away from the header list.
            BglSectionHeader[] headers = new BglSectionHeader[_pointer.nrSectionHeaders];
            for (int i = 0; i < headers.Length; i++) {
                headers[i] = new BglSectionHeader(_reader);
            }

            foreach (BglSectionHeader header in headers) {
                long recordPos = header.offset;
                for (UInt32 i = 0; i < header.nrRecords; i++) {
                    // The record size follows the 2-byte id. The reader then rewinds so the parser
                    // starts at the record's first byte, and recordPos moves on by the size: 5000,
                    // then 5040 after a 40-byte record.
                    _reader.BaseStream.Seek(recordPos + 2, SeekOrigin.Begin);
                    UInt32 size = _reader.ReadUInt32();
                    _reader.BaseStream.Seek(recordPos, SeekOrigin.Begin);
                    extractRecord();
                    recordPos += size;
                }
            }

            _reader.BaseStream.Seek(_nextPointerPos, SeekOrigin.Begin);
        }
    }
}

/*
 * Two fixed-layout headers read from the reader's current position. One is the namelist header,
 * with six counts and six offsets relative to its own start. The other is a section header with a
 * record count and an offset. Both read everything in their constructors and leave the reader just
 * past the fields they consumed.
 */
using System;
using System.IO;

namespace sz.BglAnalyserJF {
    /// <summary>
    /// Layout: id, four skipped size bytes, six UInt16 counts and six UInt32 offsets, 42 bytes in
    /// all.
    /// </summary>
    class NamelistRecordHeader {
        private UInt16 _id;

        private UInt16 _nrRegions;
        private UInt16 _nrContries;
        private UInt16 _nrStates;
        private UInt16 _nrCities;
        private UInt16 _nrAiports;
        private UInt16 _nrIcaos;

        private UInt32 _offsetRegions;
        private UInt32 _offsetContries;
        private UInt32 _offsetStates;
        private UInt32 _offsetCities;
        private UInt32 _offsetAiports;
        private UInt32 _offsetIcaos;

        public NamelistRecordHeader(BinaryReader reader) {
            this.decompile(reader);
        }

        protected void decompile(BinaryReader reader) {
            _id = reader.ReadUInt16();
            // Any id but 0x27 throws before the counts are read.
            if (_id != 0x27) {
                String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "Id", "0x" + 0x27.ToString("X04"), "0x" + _id.ToString("X04"));
                FileLoadException e = new FileLoadException(exceptionStr);
                throw e;
            }
            reader.BaseStream.Seek(4, SeekOrigin.Current);
            // Counts come in the same order as the offsets: regions, countries, states, cities,
            // airports, ICAOs.
            _nrRegions = reader.ReadUInt16();
            _nrContries = reader.ReadUInt16();
            _nrStates = reader.ReadUInt16();
            _nrCities = reader.ReadUInt16();
            _nrAiports = reader.ReadUInt16();
            _nrIcaos = reader.ReadUInt16();
            // Each offset is relative to the first byte of this header, so a caller must add the
            // stream position where the header began before seeking.
            _offsetRegions = reader.ReadUInt32();
            _offsetContries = reader.ReadUInt32();
            _offsetStates = reader.ReadUInt32();
            _offsetCities = reader.ReadUInt32();
            _offsetAiports = reader.ReadUInt32();
            _offsetIcaos = reader.ReadUInt32();
        }

        public UInt16 nrRegions {
            get {
                return _nrRegions;
            }
        }

        public UInt16 nrContries {
            get {
                return _nrContries;
            }
        }

        public UInt16 nrStates {
            get {
                return _nrStates;
            }
        }

        public UInt16 nrCities {
            get {
                return _nrCities;
            }
        }

        public UInt16 nrAiports {
            get {
                return _nrAiports;
            }
        }

        public UInt16 nrIcaos {
            get {
                return _nrIcaos;
            }
        }

        public UInt32 offsetRegions {
            get {
                return _offsetRegions;
            }
        }

        public UInt32 offsetContries {
            get {
                return _offsetContries;
            }
        }

        public UInt32 offsetStates {
            get {
                return _offsetStates;
            }
        }

        public UInt32 offsetCities {
            get {
                return _offsetCities;
            }
        }

        public UInt32 offsetAiports {
            get {
                return _offsetAiports;
            }
        }

        public UInt32 offsetIcaos {
            get {
                return _offsetIcaos;
            }
        }

    }

    /// <summary>
    /// Reads four UInt32 fields, 16 bytes: id, record count, offset and subsection size; only
    /// offset and count are exposed.
    /// </summary>
    class BglSectionHeader {
        
        private UInt32 _id;
        private UInt32 _nrRecords;
        private UInt32 _offset;
        private UInt32 _sizeOfSubsection;

        public BglSectionHeader(BinaryReader reader) {
            this.decompile(reader);
        }

        protected void decompile(BinaryReader reader) {
            _id = reader.ReadUInt32();
            _nrRecords = reader.ReadUInt32();
            _offset = reader.ReadUInt32();
            _sizeOfSubsection = reader.ReadUInt32();
        }

        public UInt32 offset {
            get {
                return _offset;
            }
        }

        public UInt32 nrRecords {
            get {
                return _nrRecords;
            }
        }
    }
}

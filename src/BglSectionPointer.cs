/*
 * Reads one 20-byte section pointer entry: a type code, four skipped bytes, a count of section
 * headers, their offset and their total size. Type lists codes for airport (two variants), ILS and
 * namelist sections, to compare against type.
 */
using System;
using System.IO;

namespace sz.BglAnalyserJF {
    class BglSectionPointer {

        public enum Type : uint {
            //airport
            Airport = 0x003,
            Airport_FSX = 0x03c,
            
            //ILS
            ILS = 0x013,
            
            //Geopolitical
            Namelist = 0x00027
        }

        private UInt32 _type;
        private UInt32 _nrSectionHeaders;
        private UInt32 _offset;
        private UInt32 _sizeOfSectionHeader;

        public BglSectionPointer(BinaryReader reader) {
            this.decompile(reader);
        }

        protected void decompile(BinaryReader reader) {
            _type = reader.ReadUInt32();
            reader.BaseStream.Seek(4, SeekOrigin.Current);     // unused
            _nrSectionHeaders = reader.ReadUInt32();
            _offset = reader.ReadUInt32();
            _sizeOfSectionHeader = reader.ReadUInt32();
        }

        public UInt32 type {
            get {
                return _type;
            }
        }

        public UInt32 offset {
            get {
                return _offset;
            }
        }

        public UInt32 nrSectionHeaders {
            get {
                return _nrSectionHeaders;
            }
        }
    }
}

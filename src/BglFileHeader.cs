using System;
using System.IO;

namespace sz.BglAnalyserJF {
    class BglFileHeader {

        /// <summary>
        /// Required file id and the accepted header size range in bytes.
        /// </summary>
        private const ushort bglId_valid = 0x201;
        private const ushort size_valid_min = 52;
        private const ushort size_valid_max = 56;

        BinaryReader _reader;

        private UInt16 _bglId;
        private UInt32 _size;
        private UInt32 _nrSectionPointers;

        public BglFileHeader(BinaryReader reader) {
            _reader = reader;
            _bglId = _reader.ReadUInt16();
            //nur id einlesen weil isValid bereits im Konstruktor aufgerufen wird
            _reader.BaseStream.Seek(-2, SeekOrigin.Current);
        }

        /// <summary>
        /// Starts where the constructor left the reader. The last seek treats the header size as an
        /// absolute position, so the header must begin at stream offset 0.
        /// </summary>
        public void decompile() {
            _bglId = _reader.ReadUInt16();

            if (!isValid) {
                String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "Id", "0x" + bglId_valid.ToString("X04"), "0x" + _bglId.ToString("X04"));
                FileLoadException e = new FileLoadException(exceptionStr);
                throw e;
            }

            _reader.BaseStream.Seek(2, SeekOrigin.Current);
            // Byte positions so far: id at 0, two bytes skipped, size at 4. After the following
            // 12-byte skip, the section pointer count sits at offset 20.
            _size = _reader.ReadUInt32();
            // Any size outside 52 to 56 throws, although the message names only the maximum as
            // expected.
            if ((_size < size_valid_min) || (_size > size_valid_max)) {
                String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "header size", "0x" + size_valid_max.ToString("X04"), "0x" + _size.ToString("X04"));
                FileLoadException e = new FileLoadException(exceptionStr);
                throw e;
            }


            //skip unknown bytes in the middle of the header
            _reader.BaseStream.Seek(12, SeekOrigin.Current);

            //jump to section pointer
            _nrSectionPointers = _reader.ReadUInt32();

            //jump to end of header, so first section will be found immerdiatly...
            _reader.BaseStream.Seek(_size, SeekOrigin.Begin);
        }

        public Boolean isValid {
            get {
                return _bglId == bglId_valid;
            }
        }

        public UInt32 size {
            get {
                return _size;
            }
        }

        public UInt32 nrSectionPointers {
            get {
                return _nrSectionPointers;
            }
        }


    }
}

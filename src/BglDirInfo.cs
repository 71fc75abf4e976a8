/*
 * Lists the BGL files of one folder as BglFileInfo entries, built either from the file system or
 * from a cache stream. The list can be written back with dump and compared with another listing.
 * dump writes the 16-bit id 0x43, an Int32 count and then the entries, in the same layout the
 * stream constructor reads.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace sz.BglAnalyserJF {
    class BglDirInfo : IComparable {

        private const short _id = 0x43; //id of subsection record in cache file

        private List<BglFileInfo> _files = new List<BglFileInfo>();

        public BglDirInfo(FileInfo[] files) {
            foreach (FileInfo f in files) {
                _files.Add(new BglFileInfo(f));
            }
            // Sorting makes the order independent of how the FileInfo array was listed; the stream
            // constructor does not sort and keeps the order written by dump.
            _files.Sort();
        }

        public BglDirInfo(BinaryReader stream) {
            short id = stream.ReadInt16();
            if (id != _id) {
                String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "ID", "0x" + _id.ToString("X02"), "0x" + id.ToString("X02"));
                FileLoadException e = new FileLoadException(exceptionStr);
                throw e;
            }

            int size = stream.ReadInt32();
            for (int i = 0; i < size; i++) {
                _files.Add(new BglFileInfo(stream));
            }
        }

        public void dump(BinaryWriter stream) {
            stream.Write(_id);
            stream.Write(_files.Count);
            foreach (BglFileInfo f in _files) {
                f.dump(stream);
            }
        }

        //0 only when both hold the same files with the same time stamps and lengths
        public int CompareTo(Object o) {
            BglDirInfo other = (BglDirInfo) o;
            // A different count decides first: 3 files against 4 gives a negative result. Only
            // equal counts are compared entry by entry.
            if (_files.Count != other._files.Count) {
                return _files.Count.CompareTo(other._files.Count);
            }
            for (int i = 0; i < _files.Count; i++) {
                int result = _files[i].CompareTo(other._files[i]);
                if (result != 0) {
                    return result;
                }
            }
            return 0;
        }
    }
}

/*
 * Snapshot of a file's name, UTC last-write time and length that can be written to and read from a
 * binary stream in one fixed order. Instances order by name, then time, then length.
 */
using System;
using System.IO;

namespace sz.BglAnalyserJF {
    class BglFileInfo : IComparable {

        private string _filename;
        private long _lastWriteTimeUtc;
        private long _length;

        public BglFileInfo(FileInfo f) {
            _filename = f.Name;
            // ToBinary keeps the DateTime kind along with the ticks, and timeStamp restores both
            // through FromBinary.
            _lastWriteTimeUtc = f.LastWriteTimeUtc.ToBinary();
            _length = f.Length;
        }

        public BglFileInfo(BinaryReader stream) {
            _filename = stream.ReadString();
            _lastWriteTimeUtc = stream.ReadInt64();
            _length = stream.ReadInt64();
        }

        public void dump(BinaryWriter stream) {
            stream.Write(_filename);
            stream.Write(_lastWriteTimeUtc);
            stream.Write(_length);
        }

        /// <summary>
        /// An object of another type always sorts after this one, and a null argument throws at
        /// GetType. Names compare with culture-aware string ordering; the result is 0 only when
        /// name, time and length all match.
        /// </summary>
        public int CompareTo(Object o) {
            if (this.GetType() != o.GetType()) {
                return -1;
            }
            BglFileInfo other = (BglFileInfo) o;
            if (this.filename != other.filename) {
                return this.filename.CompareTo(other.filename);
            }
            if (this.timeStamp_binary != other.timeStamp_binary) {
                return this.timeStamp_binary.CompareTo(other.timeStamp_binary);
            }
            return this.length.CompareTo(other.length);
        }


        public String filename {
            get {
                return _filename;
            }
        }

        public DateTime timeStamp {
            get {
                return DateTime.FromBinary(_lastWriteTimeUtc);
            }
        }

        public long timeStamp_binary {
            get {
                return _lastWriteTimeUtc;
            }
        }

        public long length {
            get {
                return _length;
            }
        }
    }
}

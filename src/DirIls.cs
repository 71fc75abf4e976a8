/*
 * Keeps ILS data under string keys and round-trips it through a cache stream. dump writes the id
 * 0x47, the entry count, then each key followed by its IlsData, and load checks the id and reads
 * the entries back in that order, adding them to whatever the dictionary already holds. IlsData is
 * a read-only triple of ILS ICAO, airport ICAO and frequency, filled from a parsed IlsRecordHeader
 * or from the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace sz.BglAnalyserJF {
    public class DirIls : Dictionary<string, IlsData> {
        private const short _id = 0x47; //id of subsection record in cache file

        internal void dump(BinaryWriter stream) {
            stream.Write(_id);

            stream.Write(this.Count);

            foreach (var v in this) {
                stream.Write(v.Key);
                v.Value.dump(stream);
            }
        }

        internal void load(BinaryReader stream) {
            short id = stream.ReadInt16();
            if (id != _id) {
                String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "ID", "0x" + _id.ToString("X02"), "0x" + id.ToString("X02"));
                FileLoadException e = new FileLoadException(exceptionStr);
                throw e;
            }

            int size = stream.ReadInt32();
            for (int i = 0; i < size; i++) {
                String key = stream.ReadString();
                IlsData data = new IlsData(stream);
                this.Add(key, data);
            }
        }

        /// <summary>
        /// Keeps the first value for a key and drops later ones. This hides Dictionary.Add rather
        /// than overriding it, so a call through a Dictionary or IDictionary reference reaches the
        /// base Add, which throws on a duplicate key.
        /// </summary>
        public new void Add(string key, IlsData value) {
            if (ContainsKey(key)) {
                //remove duplicates
                return;
            }
            base.Add(key, value);
        }
    }

    public class IlsData {
        private String _ilsIcao;
        private String _airportIcao;
        private double _frequency;

        internal IlsData(IlsRecordHeader header) {
            _ilsIcao = header.ilsIcao;
            _airportIcao = header.airportIcao;
            _frequency = header.frequency;
        }

        /// <summary>
        /// Must read the fields in the order dump writes them.
        /// </summary>
        internal IlsData(BinaryReader stream) {
            _ilsIcao = stream.ReadString();
            _airportIcao = stream.ReadString();
            _frequency = stream.ReadDouble();
        }

        internal void dump(BinaryWriter stream) {
            stream.Write(_ilsIcao);
            stream.Write(_airportIcao);
            stream.Write(_frequency);
        }

        public String ilsIcao {
            get {
                return _ilsIcao;
            }
        }

        public String airportIcao {
            get {
                return _airportIcao;
            }
        }

        public double frequency {
            get {
                return _frequency;
            }
        }
    }
}

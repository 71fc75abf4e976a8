/*
 * Keeps runways sorted by key and round-trips them through a cache stream. dump writes the id
 * 0x59, the count and each runway's own data but no key, so load files each rebuilt runway under
 * its ident.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace sz.BglAnalyserJF {
    class DirRunwayData : SortedDictionary<String, BglRunwayData> {

        private const short _id = 0x59; //id of subsection record in cache file

        internal void dump(BinaryWriter stream) {
            stream.Write(_id);

            stream.Write(this.Count);

            foreach (var v in this) {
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
                BglRunwayData data = new BglRunwayData(stream, id);
                this.Add(data.ident, data);
            }
        }

        /// <summary>
        /// A duplicate key replaces the stored runway, so the last one added wins, unlike DirIls.
        /// Calls through a SortedDictionary reference bypass this hiding method and reach the base
        /// Add, which throws on a duplicate.
        /// </summary>
        public new void Add(string key, BglRunwayData value) {
            //a later layer replaces the runway
            this[key] = value;
        }
    }
}

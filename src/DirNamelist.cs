using System;
using System.Collections.Generic;
using System.IO;

namespace sz.BglAnalyserJF {
    public class DirNamelist : Dictionary<string, string[]> {
        private const short _id = 0x45; //id of subsection record in cache file

        internal void dump(BinaryWriter stream) {
            stream.Write(_id);

            int count = this.Count;
            stream.Write(count);

            foreach (var v in this) {
                stream.Write(v.Key);
                stream.Write(v.Value.Length);
                foreach (string str in v.Value) {
                    stream.Write(str);
                }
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
                int strLen = stream.ReadInt32();
                if (strLen != NamelistRecord.NrValueStrings) {
                    String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "size of namelist", NamelistRecord.NrValueStrings.ToString(), strLen.ToString());
                    FileLoadException e = new FileLoadException(exceptionStr);
                    throw e;
                }
                String[] namelist = new String[NamelistRecord.NrValueStrings];
                for (int j = 0; j < namelist.Length; j++) {
                    namelist[j] = stream.ReadString();
                }
                this.Add(key, namelist);
            }
        }

        public new void Add(string key, string[] value) {
            if (ContainsKey(key)) {
                //remove duplicates
                return;
            }
            base.Add(key, value);
        }

    }
}

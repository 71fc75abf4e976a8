/*
 * Maps scenery directory paths to numbered cache file names and keeps that map in one index file
 * under the cache path. The constructor loads the index if it exists. mapSceneryDir assigns new
 * names on demand, and save must be called to write new entries back.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace sz.BglAnalyserJF {
    class BglCache {
        /// <summary>
        /// The index file is Bglcache.bin; per-directory files put a number between this name and
        /// the suffix.
        /// </summary>
        private const string Filename = "Bglcache";
        private const string Suffix = ".bin";

        private const short _id = 97;

        string _path;
        Dictionary<string, string> _cache = new Dictionary<string, string>();

        /// <summary>
        /// A missing index file leaves the map empty. An existing one with a wrong id or truncated
        /// data makes load throw out of the constructor.
        /// </summary>
        public BglCache(string cachePath) {

            _path = cachePath;

            FileInfo f = new FileInfo(cacheFilename);
            if (!f.Exists) {
                return;
            }

            load();

        }

        /// <summary>
        /// An unknown directory gets a number one above the current count; with two entries, a
        /// third directory maps to Bglcache3.bin. Keys match by exact string, so two spellings of
        /// the same folder get separate cache files.
        /// </summary>
        public string mapSceneryDir(String sceneryDir) {
            String cacheStr;
            _cache.TryGetValue(sceneryDir, out cacheStr);
            if (cacheStr == null) {
                cacheStr = Filename + (_cache.Count + 1) + Suffix;
                _cache.Add(sceneryDir, cacheStr);
            }
            return Path.Combine(_path, cacheStr);
        }

        private void load() {

            FileStream inStream = null;
            BinaryReader inData = null;

            try {
                inStream = new FileStream(cacheFilename, FileMode.Open, FileAccess.Read);
                inData = new BinaryReader(inStream);

                Int16 id = inData.ReadInt16();
                if (id != _id) {
                    String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "ID", "0x" + _id.ToString("X02"), "0x" + id.ToString("X02"));
                    FileLoadException ex = new FileLoadException(exceptionStr);
                    throw ex;
                }

                // Index layout: Int16 id, Int32 count, then count pairs of directory string and
                // file name string. A repeated directory key makes Add throw.
                Int32 nr = inData.ReadInt32();
                for (Int32 i = 0; i < nr; i++) {
                    String name = inData.ReadString();
                    String subdir = inData.ReadString();
                    _cache.Add(name, subdir);
                }


            } catch(Exception e) {
                throw e;
            } finally {
                if (inData != null) {
                    inData.Close();
                }
                if (inStream != null) {
                    inStream.Close();
                }
            } // finally
        }

        public void save() {

            FileStream outlStream = null;
            BinaryWriter outData = null;

            try {

                // FileMode.Create truncates any existing index, so the file is rewritten with the
                // whole current map each time.
                outlStream = new FileStream(cacheFilename, FileMode.Create, FileAccess.Write);
                outData = new BinaryWriter(outlStream);

                //set version
                outData.Write(_id);

                //set nr of entries
                outData.Write(_cache.Count);

                //seve data
                foreach (var v in _cache) {
                    outData.Write(v.Key);
                    outData.Write(v.Value);
                }


            } catch(Exception e) { 
                throw e;
            } finally {                
                if (outData != null) {
                    outData.Close();
                }
                if (outlStream != null) {
                    outlStream.Close();
                }
            }
        }

        private String cacheFilename {
            get {
                return Path.Combine(_path, Filename + Suffix);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace sz.BglAnalyserJF {
    /// <summary>
    /// Maps an ICAO string to its five names, indexed as in NamelistRecord.extractNamelist.
    /// </summary>
    public class DirNamelist : Dictionary<string, string[]> {
        private const short _id = 0x45; //id of subsection record in cache file

        internal void dump(BinaryWriter stream) {
            stream.Write(_id);

            stream.Write(this.Count);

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
                // The stored array length must equal NrValueStrings, because
                // BglAirportData.setNames reads up to index 4.
                if (strLen != NamelistRecord.NrValueStrings) {
                    String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "size of namelist", NamelistRecord.NrValueStrings.ToString(), strLen.ToString());
                    FileLoadException e = new FileLoadException(exceptionStr);
                    throw e;
                }
                String[] namelist = new String[NamelistRecord.NrValueStrings];
                for (int j = 0; j < namelist.Length; j++) {
                    namelist[j] = stream.ReadString();
                }
                // Goes through the Add below, so a duplicate key in the cache is dropped silently.
                this.Add(key, namelist);
            }
        }

        /// <summary>
        /// This hides the base Add. The first entry per ICAO wins, and later ones from scenery or
        /// the cache are ignored. Calls through a Dictionary reference throw on duplicates instead.
        /// </summary>
        public new void Add(string key, string[] value) {
            if (ContainsKey(key)) {
                //remove duplicates
                return;
            }
            base.Add(key, value);
        }

    }

    /// <summary>
    /// One fixed-size 20-byte ICAO entry, read in sequence from offsetIcaos.
    /// </summary>
    class NamelistRecordICAO {
//    General Features	&1 - 2	Size (0x0014)
//	                    &3	Zero
        //                  &4 - 5	Index Region
        //                  &6        Index Country
//                      &7	Index State
//                      &8 - 9	Index City
        //                  &10 - 11 Index Airport
        //                  &12 - 15 ICAO isn't exactly an 'ICAO'.
        //                          Each character in the ICAO is represented by 6 bits, 
        //                          resulting in 64 possible results. Since an ICAO is 4 
        //                          characters, we have 4*6 = 24 bits.  But there's 
        //                          also an 'IATA' extension stored as part of the ICAO, 
        //                          so we have 5 extra characters at 6 bits per character 
        //                          =  30 bits.  Since there are only 26 ICAO characters,
        //                          and 11 IATA characters, and we have 38 possible results 
        //                          per character (on which the IATA and ICAO characters are
        //                          mapped), we can convert 'base 38' to 'base 10'.  In other 
        //                          words, we can do:
//
//                          char[0]+char[1]*38^1+char[2]*38^2+char[3]*38^3     
        //                      This also means the ICAO can have 65536 values.
//	
//	                    &16-23	Zero

        private byte _indexRegion;
        private byte _indexCountry;
        private UInt16 _indexState;
        private UInt16 _indexCity;
        private UInt16 _indexAirport;
        private UInt32 _ICAOCoded;

        public NamelistRecordICAO(BinaryReader reader) {
            this.decompile(reader);
        }

        protected void decompile(BinaryReader reader) {
            _indexRegion = reader.ReadByte();
            _indexCountry = reader.ReadByte();
            _indexState = reader.ReadUInt16();
            _indexCity = reader.ReadUInt16();
            _indexAirport = reader.ReadUInt16();
            _ICAOCoded = reader.ReadUInt32();
            // Keeps only the upper 12 bits of the 16-bit field read after the country byte, e.g.
            // 0x0123 becomes 0x0012.
            _indexState = (UInt16)(_indexState >> 4);

            //force skip,because i dont know if the byte access above is okay for conversion!?
            reader.BaseStream.Seek(8, SeekOrigin.Current);
        }

        public UInt16 indexRegion {
            get {
                return _indexRegion;
            }
        }

        public UInt16 indexCountry {
            get {
                return _indexCountry;
            }
        }

        public UInt16 indexState {
            get {
                return _indexState;
            }
        }

        public UInt16 indexCity {
            get {
                return _indexCity;
            }
        }

        public UInt16 indexAirport {
            get {
                return _indexAirport;
            }
        }

        public String icao {
            get {
                // The coded value is shifted right by 5 bits before base-38 decoding.
                return BglConverter.icao(_ICAOCoded, 5);
            }
        }
    }


    class NamelistRecord {
        //Record Type	&1 - 2	ID_NAME (0x0027)
//              General Features	&3 - 6	Record Size
//              Name Features 	&7 - 8	Number of Regions
//                              &9 - 10	Number of Countries
//                              &11-12	Number of States
//                              &13-14	Number of Cities
//                              &15-16	Number of Airports
//                              &17-18	Number of ICAOs
        //Sub-Record Offsets
//                              &19-22	Offset to Region Names (per intra-record)
//                              &23-26	Offset to Country Names
//                              &27-2A	Offset to State Names
//                              &2B-2E	Offset to City Names
//                              &2F-32	Offset to Airport Names
//                              &33-36	Offset to ICAO Records (no Sub-Record but fixed size)

        public const int NrValueStrings = 5;

        protected BinaryReader _reader;

        public NamelistRecord(BinaryReader reader) {
            _reader = reader;
        }

        /// <summary>
        /// The reader must sit at the namelist header id. The method reads the string lists and all
        /// ICAO entries, and leaves the reader after the last entry.
        /// </summary>
        public void extractNamelist(DirNamelist namelist) {

            List<String> regionStrList = new List<string>();
            List<String> countryStrList = new List<string>();
            List<String> stateStrList = new List<string>();
            List<String> cityStrList = new List<string>();
            List<String> airportStrList = new List<string>();

            long startPos = _reader.BaseStream.Position;
            // startPos is taken before the header is read, because every offset in it is relative
            // to the header start.
            NamelistRecordHeader header = new NamelistRecordHeader(_reader);

            //get list of Strings...
            //is possible, because all offsets in the namelist header are mapped to start of the namelistheader
            _reader.BaseStream.Seek(startPos + header.offsetRegions, SeekOrigin.Begin);
            // The string lists are read first because each ICAO entry only holds indexes into
            // them.
            this.decompileStringList(regionStrList, _reader, header.nrRegions);

            _reader.BaseStream.Seek(startPos + header.offsetContries, SeekOrigin.Begin);
            this.decompileStringList(countryStrList, _reader, header.nrContries);

            _reader.BaseStream.Seek(startPos + header.offsetStates, SeekOrigin.Begin);
            this.decompileStringList(stateStrList, _reader, header.nrStates);

            _reader.BaseStream.Seek(startPos + header.offsetCities, SeekOrigin.Begin);
            this.decompileStringList(cityStrList, _reader, header.nrCities);

            _reader.BaseStream.Seek(startPos + header.offsetAiports, SeekOrigin.Begin);
            this.decompileStringList(airportStrList, _reader, header.nrAiports);

            //store all combinations of strings in a lookup table per icao
            _reader.BaseStream.Seek(startPos + header.offsetIcaos, SeekOrigin.Begin);
            for (int i = 0; i < header.nrIcaos; i++) {
                String[] values = new string[NrValueStrings];

                NamelistRecordICAO icao = new NamelistRecordICAO(_reader);
                // An index beyond its list throws ArgumentOutOfRangeException and aborts the whole
                // record.
                String region = regionStrList[icao.indexRegion];
                String country = countryStrList[icao.indexCountry];
                String state = stateStrList[icao.indexState];
                String city = cityStrList[icao.indexCity];
                String airport = airportStrList[icao.indexAirport];
                String icaoStr = icao.icao;

                values[0] = region;
                values[1] = country;
                values[2] = state;
                values[3] = city;
                values[4] = airport;
                // Duplicate ICAOs keep their first set of names, see DirNamelist.Add.
                namelist.Add(icaoStr, values);
            }
        }


        //list of bytes containing the record indexes...        
        private void decompileStringList(List<String> listToFill, BinaryReader reader, UInt16 nrStrings) {

            //get record indexes
            List<UInt32> listOfIndexes = new List<uint>();
            for (UInt16 i = 0; i < nrStrings; i++) {
                listOfIndexes.Add(reader.ReadUInt32());
            }

            //get strings per index
            long startPos = reader.BaseStream.Position;
            foreach (UInt32 index in listOfIndexes) {

                //jump the record
                reader.BaseStream.Seek(startPos + index, SeekOrigin.Begin);

                //and read the whole record
                StringBuilder strBuilder = new StringBuilder();
                char c;
                // ReadChar decodes with the reader's encoding. A missing terminator reads on to
                // the end of the stream and throws EndOfStreamException.
                while ((c = reader.ReadChar()) != '\0') {
                    strBuilder.Append(c);
                }
                listToFill.Add(strBuilder.ToString());

            }

        }

    }
    
}

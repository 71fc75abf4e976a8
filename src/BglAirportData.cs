/*
 * Holds one airport: ICAO code, position, elevation, name fields, and three lists of deletions,
 * runways and parkings. It is filled in one of two ways. One is from a parsed AirportRecordHeader,
 * followed by setNames and setIls. The other is from the cache stream through the BinaryReader
 * constructor, which must read fields in exactly the order dump writes them. RwyIx and runwayList
 * return the same runway object, once as a public SortedDictionary and once as the internal
 * DirRunwayData used when airports are merged.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace sz.BglAnalyserJF {
    public class BglAirportData {

        /// <summary>
        /// Tag written first by dump and checked first by the BinaryReader constructor; a mismatch
        /// means the cache stream is out of step with this layout.
        /// </summary>
        private const short _id = 0x53; //id of subsection record in cache file

        private double _lat;         //FS9 = float
        private double _lon;         //FS9 = float
        private double _elev;        //FS9 = float

        String _ICAO = "";
        String _name = "";
        String _city = "";
        String _country = "";
        String _state_Prov = "";

        DirDeleteData _delIx = new DirDeleteData();
        DirRunwayData _rwyIx = new DirRunwayData();
        DirParkingData _parkIx = new DirParkingData();


        public BglAirportData() {
        }

        internal BglAirportData(AirportRecordHeader head) {
            _ICAO = head.ICAO;
            _lat = head.latitude;
            _lon = head.longitude;
            _elev = head.altitude;
        }

        /// <summary>
        /// Expects the five-entry array built per ICAO from the namelist. Index 0 is the region and
        /// is not stored; indexes 1 to 4 become country, state, city and airport name.
        /// </summary>
        internal void setNames(String[] names) {
            _country = names[1];
            _state_Prov = names[2];
            _city = names[3];
            _name = names[4];
        }

        /// <summary>
        /// For each runway flagged with an ILS, builds the lookup key as airport ICAO, an
        /// underscore, then the runway's ILS ident, so it only finds something once runways and ILS
        /// data are both loaded.
        /// </summary>
        internal void setIls(DirIls ilsData) {
            foreach (var v in this.RwyIx) { //<String, BglRunwayData>
                if (v.Value.hasILS) {
                    String key = this.ICAO + "_" + v.Value.ilsICAO;
                    // Any exception from the lookup is swallowed, so a runway whose ILS key is
                    // absent simply keeps its previous frequency.
                    try { //some mods have wrong runway-to-ils assignments...
                        v.Value.ilsFrequency = ilsData[key].frequency;
                    }  catch { }
                }
            }
        }


        public SortedDictionary<String, BglRunwayData> RwyIx {
            get {
                return _rwyIx;
            }
        }

        internal DirRunwayData runwayList {
            get {
                return _rwyIx;
            }
        }


        public List<BglParkingData> ParkIx {
            get {
                return _parkIx;
            }
        }

        public List<BglDeleteData> delIx {
            get {
                return _delIx;
            }
        }


        public String ICAO {
            get {
                return _ICAO;
            }
        }

        public String name {
            get {
                return _name;
            }
        }

        public String city {
            get {
                return _city;
            }
        }

        public String country {
            get {
                return _country;
            }
        }

        public String state_Prov {
            get {
                return _state_Prov;
            }
        }

        public double lat {
            get {
                return _lat;
            }
        }

        public String LatitudeString {
            get {
                return SzUtils.latFltToStrDegMin(lat);
            }
        }

        public String LatitudeStringSec {
            get {
                return SzUtils.latFltToStrDegMinSec(lat);
            }
        }

        public double lon {
            get {
                return _lon;
            }
        }

        public String LongitudeString {
            get {
                return SzUtils.lonFltToStrDegMin(lon);
            }
        }

        public String LongitudeStringSec {
            get {
                return SzUtils.lonFltToStrDegMinSec(lon);
            }
        }

        public double elev {
            get {
                return _elev;
            }
        }

        /// <summary>
        /// The int cast truncates the converted feet value toward zero rather than rounding.
        /// </summary>
        public int elevInFt {
            get {
                return (int)SzUtils.metersToFeet(_elev);
            }     
        }

        /// <summary>
        /// Write-only internal setters, so position and elevation stay read-only to code outside
        /// the assembly.
        /// </summary>
        internal double setLat {
            set {
                _lat = value;
            }
        }

        internal double setLon {
            set {
                _lon = value;
            }
        }

        internal double setElev {
            set {
                _elev = value;
            }
        }

        /*--------------------------------------------------------------*
         * Cache stuff
         *--------------------------------------------------------------*/

        internal void dump(BinaryWriter stream) {
            // This order is the cache format: id, five strings, three doubles, then the delete,
            // runway and parking lists, each carrying its own tag.
            stream.Write(_id);

            stream.Write(_ICAO);
            stream.Write(_name);
            stream.Write(_city);
            stream.Write(_country);
            stream.Write(_state_Prov);
            stream.Write(_lat);
            stream.Write(_lon);
            stream.Write(_elev);

            _delIx.dump(stream);
            _rwyIx.dump(stream);
            _parkIx.dump(stream);
        }

        /// <summary>
        /// Mirror of dump. A wrong leading tag throws before anything else is read, and each list
        /// is cleared before its load appends to it.
        /// </summary>
        internal BglAirportData(BinaryReader stream) {
            short id = stream.ReadInt16();
            if (id != _id) {
                String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "ID", "0x" + _id.ToString("X02"), "0x" + id.ToString("X02"));
                FileLoadException e = new FileLoadException(exceptionStr);
                throw e;
            }
            _ICAO = stream.ReadString();
            _name = stream.ReadString();
            _city = stream.ReadString();
            _country = stream.ReadString();
            _state_Prov = stream.ReadString();
            _lat = stream.ReadDouble();
            _lon = stream.ReadDouble();
            _elev = stream.ReadDouble();

            _delIx.Clear();
            _delIx.load(stream);
            _rwyIx.Clear();
            _rwyIx.load(stream);
            _parkIx.Clear();
            _parkIx.load(stream);
        }
    }
}

/*
 * Sorted map from ICAO code to airport that merges repeat entries instead of rejecting them. dump
 * writes a tag, a count and key-airport pairs. load reads them back through Add, so duplicate keys
 * from the cache are merged too.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace sz.BglAnalyserJF {

    /*------------------------------------*
     * Airport Data
     *------------------------------------*/
    public class DirAirportData : SortedDictionary<String, BglAirportData> {

        private const short _id = 0x51; //id of subsection record in cache file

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
                String ICAO = stream.ReadString();
                BglAirportData data = new BglAirportData(stream);
                this.Add(ICAO, data);
            }
        }

        /// <summary>
        /// Hides the base Add with new, not override, so calls made through a SortedDictionary
        /// reference bypass the merge. On a repeat key, the new airport's names and position are
        /// dropped and only its lists are merged.
        /// </summary>
        public new void Add(string key, BglAirportData value) {
            if (ContainsKey(key)) {
                //merge deletion ixs and runways...
                mergeData(this[key], value);
                return;
            }
            base.Add(key, value);
        }


        /// <summary>
        /// Applies the new airport's deletions before adding its runways and parkings, so a later
        /// entry can remove older runways and then supply replacements. A delete-all-taxiways flag
        /// clears all parkings.
        /// </summary>
        private static void mergeData(BglAirportData oldValue, BglAirportData newValue) {

            //merge delete ixs
            foreach (var i in newValue.delIx) {
                if (i.deleteAllRunways) {
                    oldValue.runwayList.Clear();
                }        
                foreach (var rwyToDelete in i.runwaysToDelete) {
                    oldValue.runwayList.Remove(rwyToDelete);
                }

                if (i.deleteAllTaxiways) {
                    oldValue.ParkIx.Clear();
                }
                // Each applied deletion is kept on the surviving airport so a later dump still
                // carries it.
                oldValue.delIx.Add(i);
            }

            //merge airport runways data
            foreach (var i in newValue.runwayList) {
                oldValue.runwayList.Add(i.Key, i.Value);
            }

            //merge parking
            foreach (var i in newValue.ParkIx) {
                oldValue.ParkIx.Add(i);
            }

        }

    }
}

/*
 * Stores one airport deletion entry: flags for removing all runways or all taxiways, and a list of
 * runway keys to remove. It is built either from a parsed AirportDeleteRecord or from the cache
 * stream, and dump writes the fields in the order that constructor reads them.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace sz.BglAnalyserJF {

    /*------------------------------------*
     * Delete Data
     *------------------------------------*/

    public class BglDeleteData {
        private bool _deleteAllRunways;
        private bool _deleteAllTaxiways;
        private List<String> _runwaysToDelete = new List<string>();

        internal BglDeleteData(AirportDeleteRecord rec) {
            _deleteAllRunways = rec.deleteAllRunways;
            _deleteAllTaxiways = rec.deleteAllTaxiways;
            _runwaysToDelete = rec.runwaysToDelete;
        }

        internal BglDeleteData(BinaryReader stream) {
            _deleteAllRunways = stream.ReadBoolean();
            _deleteAllTaxiways = stream.ReadBoolean();
            // Cache layout after the two booleans: an Int32 count, then that many strings. A count
            // of zero leaves the list empty.
            int nr = stream.ReadInt32();
            for (int i = 0; i < nr; i++) {
                String item = stream.ReadString();
                _runwaysToDelete.Add(item);
            }
        }

        internal void dump(BinaryWriter stream) {
            stream.Write(_deleteAllRunways);
            stream.Write(_deleteAllTaxiways);
            stream.Write(_runwaysToDelete.Count);
            for (int i = 0; i < runwaysToDelete.Count; i++) {
                stream.Write(runwaysToDelete[i]);
            }
        }

        public bool deleteAllRunways {
            get {
                return _deleteAllRunways;
            }
        }

        public bool deleteAllTaxiways {
            get {
                return _deleteAllTaxiways;
            }
        }

        public List<String> runwaysToDelete {
            get {
                return _runwaysToDelete;
            }
        }

    }


}

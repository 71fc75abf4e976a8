/*
 * Parses one delete subrecord of an airport record into two flag bits and the idents of the
 * runways it lists.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace sz.BglAnalyserJF {
    class AirportDeleteRecord {

        private const UInt16 deleteAllRunwaysFlag = 0x20;
        private const UInt16 deleteAllTaxiwaysFlag = 0x80;

        private UInt16 _flags;
        private List<String> _runwaysToDelete = new List<string>();

        /// <summary>
        /// Expects the reader at the subrecord's first byte and leaves it after the last runway
        /// entry; each entry adds both of its idents, so 3 runways give 6 strings.
        /// </summary>
        public AirportDeleteRecord(BinaryReader reader) {
            //skip id and size
            reader.BaseStream.Seek(6, SeekOrigin.Current);
            _flags = reader.ReadUInt16();
            byte nrRunways = reader.ReadByte();

            //skip the numbers of starts and frequencies and the unused byte
            reader.BaseStream.Seek(3, SeekOrigin.Current);
            for (int i = 0; i < nrRunways; i++) {
                AirportDeleteRunway runway = new AirportDeleteRunway(reader);
                _runwaysToDelete.Add(runway.primaryIdent);
                _runwaysToDelete.Add(runway.secondaryIdent);
            }
        }

        /// <summary>
        /// True when bit 0x20 of the flags is set; flags 0xA0 set both this and deleteAllTaxiways.
        /// </summary>
        public bool deleteAllRunways {
            get {
                return (_flags & deleteAllRunwaysFlag) != 0;
            }
        }

        public bool deleteAllTaxiways {
            get {
                return (_flags & deleteAllTaxiwaysFlag) != 0;
            }
        }

        public List<String> runwaysToDelete {
            get {
                return _runwaysToDelete;
            }
        }
    }
}

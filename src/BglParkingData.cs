/*
 * Holds one parking spot of an airport as read-only values. It is filled either from a parsed
 * parking subrecord or from a cache stream, and dump writes it back to such a stream. The stream
 * constructor and dump use the same field order, so an entry that is dumped and read again gives
 * the same values.
 */
using System;
using System.IO;

namespace sz.BglAnalyserJF {

    /*------------------------------------*
     * Parking Data
     *------------------------------------*/

    public class BglParkingData {

        public enum ParkName : byte {
            None = 0,
            Parking = 1,
            NParking = 2,
            NEParking = 3,
            EParking = 4,
            SEParking = 5,
            SParking = 6,
            SWParking = 7,
            WParking = 8,
            NWParking = 9,
            Gate = 10,
            Dock = 11,
            /// <summary>
            /// GateA is 12 and each following name counts up by one, so GateZ is 37.
            /// </summary>
            GateA = 12, GateB, GateC, GateD, GateE, GateF, GateG, GateH, GateI, GateJ, GateK, GateL, GateM,
            GateN, GateO, GateP, GateQ, GateR, GateS, GateT, GateU, GateV, GateW, GateX, GateY, GateZ
        }

        public enum Pushback : byte {
            None = 0,
            Left = 1,
            Right = 2,
            Both = 3
        }

        public enum ParkType : byte {
            None = 0,
            RampGA = 1,
            RampGASmall = 2,
            RampGAMedium = 3,
            RampGALarge = 4,
            RampCargo = 5,
            RampMilitaryCargo = 6,
            RampMilitaryCombat = 7,
            GateSmall = 8,
            GateMedium = 9,
            GateHeavy = 10,
            DockGA = 11,
            Fuel = 12,
            Vehicles = 13
        }

        private ParkName _parkName;
        private ushort _parkingNumber;
        private ParkType _parkType;
        private float _radius;
        private float _heading;
        private double _latitude;
        private double _longitude;

        /// <summary>
        /// Copies each field out of the subrecord; all are value types, so later changes to rec do
        /// not reach this object.
        /// </summary>
        internal BglParkingData(AirportParkingSubRecord rec) {
            _parkName = rec.parkName;
            _parkingNumber = rec.parkingNumber;
            _parkType = rec.parkType;
            _radius = rec.radiusInMeters;
            _heading = rec.heading;
            _latitude = rec.latitude;
            _longitude = rec.longitude;
        }

        /// <summary>
        /// Reads a fixed 28-byte entry: 1 + 2 + 1 bytes, then two 4-byte singles and two 8-byte
        /// doubles.
        /// </summary>
        internal BglParkingData(BinaryReader stream) {
            // The casts to the enums do not check range, so a byte with no matching member is kept
            // as its number.
            _parkName = (ParkName)stream.ReadByte();
            _parkingNumber = stream.ReadUInt16();
            _parkType = (ParkType)stream.ReadByte();
            _radius = stream.ReadSingle();
            _heading = stream.ReadSingle();
            _latitude = stream.ReadDouble();
            _longitude = stream.ReadDouble();
        }

        internal void dump(BinaryWriter stream) {
            stream.Write((byte)_parkName);
            stream.Write(_parkingNumber);
            stream.Write((byte)_parkType);
            stream.Write(_radius);
            stream.Write(_heading);
            stream.Write(_latitude);
            stream.Write(_longitude);
        }

        public ParkName parkName {
            get {
                return _parkName;
            }
        }

        public ushort parkingNumber {
            get {
                return _parkingNumber;
            }
        }

        public ParkType parkType {
            get {
                return _parkType;
            }
        }

        public float radiusInMeters {
            get {
                return _radius;
            }
        }

        /// <summary>
        /// The int cast drops the fraction, so a converted value of 49.9 becomes 49.
        /// </summary>
        public int radiusInFeet {
            get {
                return (int)SzUtils.metersToFeet(_radius);
            }
        }

        public float heading {
            get {
                return _heading;
            }
        }

        public double latitude {
            get {
                return _latitude;
            }
        }

        public double longitude {
            get {
                return _longitude;
            }
        }
    }
}

using System;
using System.IO;

namespace sz.BglAnalyserJF {
    /// <summary>
    /// Parses the first 40 bytes of an ILS/VOR record, then moves to its declared end.
    /// </summary>
    class IlsRecordHeader {
        private UInt16 _id;
        private UInt32 _size;
        private IlsRecord.IlsType _type;
        private byte _flags;

        /*
          &1    Type    5	(E)	The type to which this ILS/VOR record applies
         * 
         * &2   Flags	6	(X)	If 0x0001, ILS/VOR data defined
         * &3   Longitude	8	(L)	The longitude of the ILS/VOR receiver antenna
         * &4   Latitude	12	(L)	The latitude of the ILS/VOR receiver antenna
         * &5   Altitude	16	(l)	The altitude of the ILS/VOR receiver antenna
         * &6   Frequency	20	(l)	The frequency of the ILS/VOR transmitter
         * &7   Range	24	(F)	The effective range in nm of the transmitter
         * &8   MagVar	28	(F)	The magnetic variation in degrees East
         * &9   Identifier	32	(U5)	The ICAO identifier
         * &10  Icao	37	(I11)	The ICAO of the airport where the ILS/VOR is located
         */

        private double _longitude;
        private double _latitude;
        private double _elevation;
        private double _frequency;
        private float _range;
        private float _magVar;
        private String _ilsIcao;
        private String _airportIcao;

        public IlsRecordHeader(BinaryReader reader) {

            //remind first position, to skip past record automaticly
            long pos = reader.BaseStream.Position;

            _id = reader.ReadUInt16();
            if (_id != 0x13) {
                String exceptionStr = BglFile.getExceptionStrExpectedFound(this, "Id", "0x" + 0x13.ToString("X04"), "0x" + _id.ToString("X04"));
                FileLoadException e = new FileLoadException(exceptionStr);
                throw e;
            }

            _size = reader.ReadUInt32();
            // The byte is cast without a range check, so values outside IlsType are kept as they
            // are.
            _type = (IlsRecord.IlsType) reader.ReadByte();
            _flags = reader.ReadByte();

            //convert bgl-coordinate format into doubles
            _longitude = BglConverter.longitude(reader.ReadInt32());
            _latitude = BglConverter.latitude(reader.ReadInt32());
            _elevation = BglConverter.elevation(reader.ReadInt32());
            // The raw value divided by 1000000, e.g. 110300000 gives 110.3.
            _frequency = BglConverter.frequency(reader.ReadInt32());

            _range = reader.ReadSingle();
            _magVar = reader.ReadSingle();
            // The ident is shifted by 5 bits and the airport ICAO by 11 before base-38 decoding.
            _ilsIcao = BglConverter.icao(reader.ReadUInt32(), 5);
            _airportIcao = BglConverter.icao(reader.ReadUInt32(), 11);

            //... skip past record
            reader.BaseStream.Seek(pos + _size, SeekOrigin.Begin);

        }

        public IlsRecord.IlsType type {
            get {
                return _type;
            }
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


        internal UInt32 size {
            get {
                return _size;
            }
        }
    }
}

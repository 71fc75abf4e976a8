using System;
using System.IO;

namespace sz.BglAnalyserJF {
    /// <summary>
    /// One ILS/VOR record. Construction always leaves the reader at the start of the next record.
    /// </summary>
    class IlsRecord {

//        2 	ID	0	(W)	ID_ILSVOR (0x0013)
//        4 	Size	0	(u)	Size of record in bytes
//        5 	Type	5	(E)	The type to which this ILS/VOR record applies
//        6 	Flags	6	(X)	If 0x0001, ILS/VOR data defined
//        8 	Longitude	8	(L)	The longitude of the ILS/VOR receiver antenna
//        12 	Latitude	12	(L)	The latitude of the ILS/VOR receiver antenna
//        16 	Altitude	16	(l)	The altitude of the ILS/VOR receiver antenna
//        20 	Frequency	20	(l)	The frequency of the ILS/VOR transmitter
//        24 	Range	24	(F)	The effective range in nm of the transmitter
//        28 	MagVar	28	(F)	The magnetic variation in degrees East
//        32 	Ident	32	(U5)	The ICAO identifier
//        37 	Icao	37	(I11)	The ICAO of the airport where the ILS/VOR is located


        public enum IlsType : byte {
            VOR_Terminal = 1,
            VOR_Low = 2,
            VOR_High = 3,
            ILS = 4,
            VOR_VOT = 5
        }

        protected IlsRecordHeader header;

        public IlsRecord(BinaryReader reader) {

            long pos = reader.BaseStream.Position;

            //fetch data
            header = new IlsRecordHeader(reader);

            //jump to end of this record, and thus automaticly start to
            //following ils-record, no matter if all data above has been 
            //extracted out of the RecordHeaderStream or not
            reader.BaseStream.Seek(pos + header.size, SeekOrigin.Begin);

        }

        public IlsData extractIlsData() {
            IlsData data = null;
            // Every VOR type returns null, so callers must skip null results.
            if (header.type == IlsType.ILS) {
                data = new IlsData(header);
            }
            return data;
        }

    }
}

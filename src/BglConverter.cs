/*
 * Static helpers that turn packed BGL integers into degrees, thousandths-scaled values,
 * millionths-scaled values and ICAO strings.
 */
using System;
using System.Text;

namespace sz.BglAnalyserJF {
    class BglConverter {

        private static char[] codetab = new char[] {
                    ' ', ' ', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B',
                   'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O',
                   'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };

        /// <summary>
        /// Maps 0 to 3*2^28 onto -180 to +180 degrees; for example, raw 0x18000000 (1.5*2^28) gives
        /// 0.
        /// </summary>
        public static double longitude(int bglLon) {
            return bglLon * 360.0 / (3.0 * 0x10000000) - 180.0;
        }

        /// <summary>
        /// Raw 0 gives +90, raw 2^28 gives 0 and raw 2^29 gives -90, so values grow southward.
        /// </summary>
        public static double latitude(int bglLat) {
            return 90.0 - bglLat * 180.0 / (2.0 * 0x10000000);
        }
        
        public static double elevation(int bglAlt) {
            return bglAlt / 1000.0;
        }

        public static double frequency(int bglFreq) {
            return bglFreq / 1000000.0;
        }

        /// <summary>
        /// After the shift, reads base-38 digits from the least significant end and prepends each
        /// mapped character. For example, 88 gives digit 12 ('A') then 2 ('0'), so the result is
        /// "0A". The first zero digit ends decoding.
        /// </summary>
        public static String icao(uint codedICAO, UInt16 shift) {

            StringBuilder result = new StringBuilder();

            codedICAO >>= shift;
            UInt32 factor = 1;
            uint c;
            while ((c = (codedICAO / factor) % 38) > 0) {
                result.Insert(0, codetab[c]);
                factor *= 38;
            }
              
            return result.ToString(); 
        }
    }
}

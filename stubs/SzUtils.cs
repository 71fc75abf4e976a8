// Stand-in for the maker's utility class SzUtils, which is not available: only the unit conversions
// and coordinate strings that the library calls, written from its callers.
using System;
using System.Globalization;

namespace sz.BglAnalyserJF {
    class SzUtils {

        private const double metersPerFoot = 0.3048;

        public static double metersToFeet(double meters) {
            return meters / metersPerFoot;
        }

        public static double feetToMeters(double feet) {
            return feet * metersPerFoot;
        }

        public static String latFltToStrDegMin(double lat) {
            return degMin(lat, "N", "S", "00");
        }

        public static String latFltToStrDegMinSec(double lat) {
            return degMinSec(lat, "N", "S", "00");
        }

        public static String lonFltToStrDegMin(double lon) {
            return degMin(lon, "E", "W", "000");
        }

        public static String lonFltToStrDegMinSec(double lon) {
            return degMinSec(lon, "E", "W", "000");
        }

        //N 48° 21.23'
        private static String degMin(double value, String positive, String negative, String degFormat) {
            return degrees(value, positive, negative, degFormat) + minutes(value).ToString("00.00", CultureInfo.InvariantCulture) + "'";
        }

        //E 011° 47' 10.2"
        private static String degMinSec(double value, String positive, String negative, String degFormat) {
            double min = minutes(value);
            double sec = (min - (int)min) * 60;
            return degrees(value, positive, negative, degFormat) + ((int)min).ToString("00") + "' " +
                sec.ToString("00.0", CultureInfo.InvariantCulture) + "\"";
        }

        private static String degrees(double value, String positive, String negative, String degFormat) {
            return (value < 0 ? negative : positive) + " " + ((int)Math.Abs(value)).ToString(degFormat) + "° ";
        }

        private static double minutes(double value) {
            double abs = Math.Abs(value);
            return (abs - (int)abs) * 60;
        }
    }
}

/*
 * Builds BGL byte images for the tests. section collects section types with their records, and
 * write lays out the file header, section pointers and section headers with absolute offsets. The
 * static helpers produce airport, runway, parking, delete, namelist and ILS records. Every record
 * goes through record, which patches in the total size after the body is written, so records can
 * nest as subrecords.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace sz.BglAnalyserJF.Tests {

    // Writes small BGL files in the layout that the readers expect: the header, a section pointer per section,
    // then for each section one section header followed by its records.
    class BglBuilder {

        private List<KeyValuePair<uint, byte[][]>> _sections = new List<KeyValuePair<uint, byte[][]>>();

        public BglBuilder section(uint type, params byte[][] records) {
            _sections.Add(new KeyValuePair<uint, byte[][]>(type, records));
            return this;
        }

        public void write(string fileName) {
            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            w.Write((ushort)0x201);
            w.Write((ushort)0);
            // Header size is 0x38. The section count lands at offset 0x14 after 12 zero bytes, and
            // zero padding fills up to 0x38.
            w.Write(0x38u);
            w.Write(new byte[12]);
            w.Write((uint)_sections.Count);
            w.Write(new byte[0x38 - 0x18]);

            // Each section pointer is 20 bytes, so the first section header starts right after all
            // of them; each later header follows the previous one's 16 bytes and records. For one
            // section with a 100-byte record, the header sits at 0x4C and the next would sit at
            // 0x4C + 116.
            uint offset = 0x38 + 20 * (uint)_sections.Count;
            foreach (var s in _sections) {
                w.Write(s.Key);
                w.Write(0u);
                w.Write(1u);
                w.Write(offset);
                w.Write(16u);
                offset += 16;
                foreach (byte[] r in s.Value) {
                    offset += (uint)r.Length;
                }
            }
            foreach (var s in _sections) {
                w.Write(s.Key);
                w.Write((uint)s.Value.Length);
                // The position after type and count, plus 8, is the byte just past this 16-byte
                // header, where the records start.
                w.Write((uint)data.Position + 8);
                w.Write(16u);
                foreach (byte[] r in s.Value) {
                    w.Write(r);
                }
            }
            File.WriteAllBytes(fileName, data.ToArray());
        }

        // a record or subrecord: id, size of the whole, then what body writes
        public static byte[] record(ushort id, Action<BinaryWriter> body) {
            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            w.Write(id);
            w.Write(0u);
            body(w);
            // The size placeholder at offset 2 is overwritten with the full length, prefix
            // included: a 10-byte body gives 16.
            w.Seek(2, SeekOrigin.Begin);
            w.Write((uint)data.Length);
            return data.ToArray();
        }

        /// <summary>
        /// Packs a string as base-38 digits, with 0-9 as 2-11 and A-Z from 12 up, so it expects
        /// only digits and capital letters. "EDDM" gives 16, 15, 15, 24 and
        /// ((16*38+15)*38+15)*38+24 = 900206. Callers shift the result to place it in a field.
        /// </summary>
        public static uint ident(string s) {
            uint value = 0;
            foreach (char c in s) {
                value = value * 38 + (uint)(char.IsDigit(c) ? c - '0' + 2 : c - 'A' + 12);
            }
            return value;
        }

        /// <summary>
        /// Writes longitude first, then latitude, as the airport header reads them; (int) truncates
        /// toward zero. Longitude 0 gives 1.5 * 2^28 = 402653184, latitude 90 gives 0 and latitude
        /// 0 gives 2^28.
        /// </summary>
        private static void position(BinaryWriter w, double lat, double lon) {
            w.Write((int)((lon + 180.0) * 3.0 * 0x10000000 / 360.0));
            w.Write((int)((90.0 - lat) * 2.0 * 0x10000000 / 180.0));
        }

        // entries: ICAO, region, country, state, city, airport name
        public static byte[] namelist(params string[][] entries) {
            return record(0x27, w => {
                int n = entries.Length;
                for (int i = 0; i < 6; i++) {
                    w.Write((ushort)n);
                }
                byte[][] lists = new byte[5][];
                // Offsets count from the record start: 6 bytes of id and size, 12 of six counts
                // and 24 of six offsets make 0x2A, where the first list begins.
                uint offset = 0x2A;
                for (int k = 0; k < 5; k++) {
                    MemoryStream list = new MemoryStream();
                    BinaryWriter lw = new BinaryWriter(list);
                    uint strPos = 0;
                    // A list holds one offset per entry into its own string block, then the
                    // NUL-terminated ASCII strings, with each offset growing by the string length
                    // plus 1. The sixth offset written after the lists points at the index
                    // entries.
                    foreach (string[] e in entries) {
                        lw.Write(strPos);
                        strPos += (uint)e[k + 1].Length + 1;
                    }
                    foreach (string[] e in entries) {
                        lw.Write(Encoding.ASCII.GetBytes(e[k + 1] + "\0"));
                    }
                    lists[k] = list.ToArray();
                    w.Write(offset);
                    offset += (uint)lists[k].Length;
                }
                w.Write(offset);
                foreach (byte[] list in lists) {
                    w.Write(list);
                }
                // Each 20-byte index entry stores the entry number in its index fields and the
                // ICAO ident shifted left by 5.
                for (int i = 0; i < n; i++) {
                    w.Write((byte)i);
                    w.Write((byte)i);
                    w.Write((ushort)(i << 4));
                    w.Write((ushort)i);
                    w.Write((ushort)i);
                    w.Write(ident(entries[i][0]) << 5);
                    w.Write(new byte[8]);
                }
            });
        }

        public static byte[] ils(string airportIcao, string ilsIcao, int frequencyHz) {
            return record(0x13, w => {
                w.Write((byte)4);
                w.Write((byte)1);
                position(w, 48.35, 11.78);
                w.Write(450000);
                w.Write(frequencyHz);
                w.Write(27f);
                w.Write(-2f);
                w.Write(ident(ilsIcao) << 5);
                w.Write(ident(airportIcao) << 11);
            });
        }

        /// <summary>
        /// The fixed part adds up to 6 + 6 + 8 + 4 + 16 + 4 + 12 = 56 bytes, the 0x38 that
        /// AirportRecordHeader seeks past. The subrecord counts stay zero.
        /// </summary>
        public static byte[] airport(ushort id, string icao, double lat, double lon, params byte[][] subrecords) {
            return record(id, w => {
                w.Write(new byte[6]);
                position(w, lat, lon);
                w.Write(448000);
                w.Write(new byte[16]);
                w.Write(ident(icao) << 5);
                w.Write(new byte[12]);
                foreach (byte[] s in subrecords) {
                    w.Write(s);
                }
            });
        }

        // a runway with a VASI subrecord inside it
        public static byte[] runway(byte primary, byte primaryDesignator, byte secondary, byte secondaryDesignator,
                                    string primaryIls, float heading, byte lightFlags) {
            return record(0x04, w => {
                w.Write((ushort)BglRunwayData.Surface.Asphalt);
                w.Write(primary);
                w.Write(primaryDesignator);
                w.Write(secondary);
                w.Write(secondaryDesignator);
                w.Write(primaryIls == null ? 0u : ident(primaryIls));
                w.Write(0u);
                position(w, 48.35, 11.78);
                w.Write(448000);
                w.Write(4000f);
                w.Write(60f);
                w.Write(heading);
                w.Write(new byte[6]);
                w.Write(lightFlags);
                w.Write((byte)0);
                // The VASI subrecord is written inside the body, so it counts in the runway's
                // size.
                w.Write(record(0x0B, v => v.Write(new byte[10])));
            });
        }

        public static uint parkingFlags(int name, int pushback, int type, int number, int nrAirlineCodes) {
            // Shifts bind tighter than |, giving name in bits 0-5, pushback in 6-7, type in 8-11,
            // number in 12-23 and the airline-code count from bit 24; values are not masked. (12,
            // 1, 10, 5, 1) gives 12 + 64 + 2560 + 20480 + 16777216 = 16800332.
            return (uint)(name | pushback << 6 | type << 8 | number << 12 | nrAirlineCodes << 24);
        }

        // parkings (id 0x1B, or 0x3D for FSX), each with its flags and radius; an airline code follows a parking
        // for each that its flags name
        public static byte[] parkings(ushort id, params uint[] flagsAndRadius) {
            return record(id, w => {
                w.Write((ushort)(flagsAndRadius.Length / 2));
                for (int i = 0; i < flagsAndRadius.Length; i += 2) {
                    w.Write(flagsAndRadius[i]);
                    w.Write((float)flagsAndRadius[i + 1]);
                    w.Write(90f);
                    // The FSX form 0x3D has 16 more bytes per parking. The airline codes after the
                    // position take 4 zero bytes each, counted from flags bit 24 up.
                    w.Write(new byte[id == 0x3D ? 16 : 0]);
                    position(w, 48.35, 11.78);
                    w.Write(new byte[4 * (flagsAndRadius[i] >> 24)]);
                }
            });
        }

        // runways: primary number, secondary number, designators (primary in bits 0-3, secondary in bits 4-7)
        public static byte[] deleteAirport(ushort flags, params byte[] runways) {
            return record(0x33, w => {
                w.Write(flags);
                // Arguments come in threes, and each runway becomes 4 bytes: surface, primary
                // number, secondary number and designators.
                w.Write((byte)(runways.Length / 3));
                w.Write(new byte[3]);
                for (int i = 0; i < runways.Length; i += 3) {
                    w.Write((byte)BglRunwayData.Surface.Asphalt);
                    w.Write(runways[i]);
                    w.Write(runways[i + 1]);
                    w.Write(runways[i + 2]);
                }
            });
        }
    }
}

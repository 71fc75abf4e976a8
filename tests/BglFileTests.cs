/*
 * Writes BGL files with BglBuilder into a temporary folder, which Dispose deletes, and checks what
 * BglFile.extractAirports and combineAirportData make of them. It also covers the exception on a
 * bad record id and the idents built by genIdent.
 */
using System;
using System.IO;
using Xunit;
using static sz.BglAnalyserJF.Tests.BglBuilder;

namespace sz.BglAnalyserJF.Tests {

    public class BglFileTests : IDisposable {

        private string _dir = Directory.CreateTempSubdirectory("bgl").FullName;

        public void Dispose() {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Names and ILS are joined into the airports only by combineAirportData, which is why the
        /// namelist and ILS sections may follow the airport section.
        /// </summary>
        private bool extract(BglBuilder bgl, DirAirportData airports) {
            string file = Path.Combine(_dir, "test.bgl");
            bgl.write(file);
            DirNamelist namelist = new DirNamelist();
            DirIls ilsData = new DirIls();
            bool valid = BglFile.extractAirports(file, airports, namelist, ilsData);
            BglFile.combineAirportData(airports, namelist, ilsData);
            return valid;
        }

        [Fact]
        public void readsAirportWithNamesRunwaysIlsParkingsAndDeleteData() {
            // Designator 2 gives R and 1 gives L, so the first runway yields 08R and 26L with ILS
            // IMSW on 08R, and the second yields 08L and 26R. The 0x19 subrecord between them must
            // not disturb reading.
            BglBuilder bgl = new BglBuilder()
                .section(0x03, airport(0x3C, "EDDM", 48.3538, 11.7861,
                    runway(8, 2, 26, 1, "IMSW", 82.5f, 0x07),
                    record(0x19, w => w.Write(new byte[8])),
                    runway(8, 1, 26, 2, null, 82.5f, 0),
                    parkings(0x3D, parkingFlags(12, 1, 10, 5, 1), 30, parkingFlags(1, 0, 1, 7, 0), 12),
                    deleteAirport(0x20, 4, 22, 0x10)))
                .section(0x27, namelist(new[] { "EDDM", "EU", "Germany", "Bavaria", "Munich", "Franz Josef Strauss" }))
                .section(0x13, ils("EDDM", "IMSW", 108300000));
            DirAirportData airports = new DirAirportData();

            Assert.True(extract(bgl, airports));

            BglAirportData eddm = Assert.Single(airports.Values);
            Assert.Equal("EDDM", eddm.ICAO);
            Assert.Equal(new[] { "Franz Josef Strauss", "Munich", "Bavaria", "Germany" },
                         new[] { eddm.name, eddm.city, eddm.state_Prov, eddm.country });
            Assert.Equal(48.3538, eddm.lat, 4);
            Assert.Equal(11.7861, eddm.lon, 4);
            // The builder's altitude 448000 is expected as 1469 ft; 448 m are 1469.8 ft.
            Assert.Equal(1469, eddm.elevInFt);

            Assert.Equal(new[] { "08L", "08R", "26L", "26R" }, eddm.RwyIx.Keys);
            BglRunwayData rwy08R = eddm.RwyIx["08R"];
            Assert.Equal(82.5, rwy08R.hdg);
            // The secondary end takes the heading plus 180: 82.5 + 180 = 262.5.
            Assert.Equal(262.5, eddm.RwyIx["26L"].hdg);
            Assert.Equal("IMSW", rwy08R.ilsICAO);
            Assert.Equal(108.3, rwy08R.ilsFrequencyNull);
            Assert.Null(eddm.RwyIx["26L"].ilsFrequencyNull);
            Assert.Null(eddm.RwyIx["08L"].ilsFrequencyNull);
            // The builder writes length 4000, and 4000 m are 13123.4 ft.
            Assert.Equal(13123, rwy08R.length);
            // Light flags 0x07 give High edge and Low center lights; the second runway, with 0,
            // has none.
            Assert.Equal(BglRunwayData.LightFlags.High, rwy08R.LightsEdge);
            Assert.Equal(BglRunwayData.LightFlags.Low, rwy08R.LightsCenter);
            Assert.False(eddm.RwyIx["08L"].HasLights);

            Assert.Equal(2, eddm.ParkIx.Count);
            // The gate carries one airline code, whose 4 bytes must be skipped for the second
            // parking to be read in place. Its 30 m radius is 98.4 ft.
            BglParkingData gate = eddm.ParkIx[0];
            Assert.Equal(BglParkingData.ParkName.GateA, gate.parkName);
            Assert.Equal(5, gate.parkingNumber);
            Assert.Equal(BglParkingData.ParkType.GateHeavy, gate.parkType);
            Assert.Equal(30, gate.radiusInMeters);
            Assert.Equal(98, gate.radiusInFeet);
            Assert.Equal(48.35, gate.latitude, 4);
            BglParkingData ramp = eddm.ParkIx[1];
            Assert.Equal(BglParkingData.ParkName.Parking, ramp.parkName);
            Assert.Equal(7, ramp.parkingNumber);
            Assert.Equal(BglParkingData.ParkType.RampGA, ramp.parkType);

            BglDeleteData delete = Assert.Single(eddm.delIx);
            // Flags 0x20 set deleteAllRunways only. The bytes 4, 22 and 0x10 give 04 with no
            // designator and 22 with designator 1, L.
            Assert.True(delete.deleteAllRunways);
            Assert.False(delete.deleteAllTaxiways);
            Assert.Equal(new[] { "04", "22L" }, delete.runwaysToDelete);
        }

        [Fact]
        public void fileThatIsNoBglGivesFalse() {
            string file = Path.Combine(_dir, "readme.bgl");
            File.WriteAllText(file, "no scenery");
            DirAirportData airports = new DirAirportData();

            // A text file gives false rather than an exception, and nothing is added.
            Assert.False(BglFile.extractAirports(file, airports, new DirNamelist(), new DirIls()));
            Assert.Empty(airports);
        }

        [Fact]
        public void recordWithWrongIdThrows() {
            BglBuilder bgl = new BglBuilder().section(0x03, airport(0x05, "EDDM", 48, 11));

            FileLoadException e = Assert.Throws<FileLoadException>(() => extract(bgl, new DirAirportData()));
            // The exception from the record's id check reaches the caller, with the found id
            // quoted in its message.
            Assert.Contains("\"0x05\"", e.Message);
        }

        [Fact]
        public void runwayNumbersAbove36GiveDirectionsAndDesignatorsTheirLetters() {
            // Numbers above 36 become compass directions (37 N, 42 SW, 44 NW) and designators
            // append a letter; 1 to 36 are padded to two digits.
            Assert.Equal("N", BglRunwayData.genIdent(37, BglRunwayData.Designator.None));
            Assert.Equal("NWL", BglRunwayData.genIdent(44, BglRunwayData.Designator.Left));
            Assert.Equal("36R", BglRunwayData.genIdent(36, BglRunwayData.Designator.Right));
            Assert.Equal("09C", BglRunwayData.genIdent(9, BglRunwayData.Designator.Center));
            Assert.Equal("SWW", BglRunwayData.genIdent(42, BglRunwayData.Designator.Water));
        }
    }
}

/*
 * Runs BglFiles.loadAirports on a Flight Simulator folder built in a temporary directory, with
 * four scenery areas each holding one BGL file and a work folder for the cache files. Each load
 * starts a fresh DirAirportData with emptied lists. The callbacks record progress, files read and
 * files that failed, so tests can check both the merged airport and which files, cached or not,
 * were used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static sz.BglAnalyserJF.Tests.BglBuilder;

namespace sz.BglAnalyserJF.Tests {

    // An FS folder whose scenery.cfg names the addon folder (layer 2, Remote only) before the base folder
    // (layer 1), and passes over an inactive area and one with layer 0.
    public class BglFilesTests : IDisposable {

        private string _dir = Directory.CreateTempSubdirectory("fs").FullName;
        private string _cfg, _fs, _work;
        private List<string> _filesRead = new List<string>();
        private List<string> _progress = new List<string>();
        private List<string> _errors = new List<string>();

        private const string SceneryCfg = @"[General]
Title=FS

[Area.001]
Title=Addon
Remote=addon
Layer=2
Active=TRUE

[Area.002]
Title=Base
Local=base
LAYER=1
ACTIVE=true

[Area.003]
Title=Inactive
Local=inactive
Layer=3
Active=FALSE

[Area.004]
Title=Layer 0
Local=zero
Layer=0
Active=TRUE
";

        public BglFilesTests() {
            _fs = Path.Combine(_dir, "fs");
            _work = Directory.CreateDirectory(Path.Combine(_dir, "work")).FullName;
            _cfg = Path.Combine(_fs, "scenery.cfg");
            // Base holds names, ILS IMNE at 108.7 MHz, runways 08L/26R and 08R/26L, and two
            // parkings. The addon deletes 08R and 26L (8, 26, designators 0x12), brings 08L/26R
            // with heading 83, adds 09/27 and gives IMNE as 109.1 MHz.
            writeBgl("base", baseBgl());
            writeBgl("addon", new BglBuilder()
                .section(0x13, ils("EDDM", "IMNE", 109100000))
                .section(0x03, airport(0x03, "EDDM", 48.35, 11.78,
                    deleteAirport(0, 8, 26, 0x12),
                    runway(8, 1, 26, 2, "IMNE", 83f, 1),
                    runway(9, 0, 27, 0, null, 90f, 0))));
            // LOWW, in the inactive and layer-0 areas, must never show up in a result.
            BglBuilder other = new BglBuilder().section(0x03, airport(0x03, "LOWW", 48.1, 16.5));
            writeBgl("inactive", other);
            writeBgl("zero", other);
            File.WriteAllText(_cfg, SceneryCfg);
        }

        public void Dispose() {
            Directory.Delete(_dir, true);
        }

        private static BglBuilder baseBgl() {
            return new BglBuilder()
                .section(0x27, namelist(new[] { "EDDM", "EU", "Germany", "Bavaria", "Munich", "Franz Josef Strauss" }))
                .section(0x13, ils("EDDM", "IMNE", 108700000))
                .section(0x03, airport(0x03, "EDDM", 48.35, 11.78,
                    runway(8, 1, 26, 2, "IMNE", 82.5f, 1),
                    runway(8, 2, 26, 1, null, 82.5f, 1),
                    parkings(0x1B, parkingFlags(10, 0, 9, 1, 1), 20, parkingFlags(11, 0, 11, 2, 0), 15)));
        }

        private void writeBgl(string area, BglBuilder bgl) {
            bgl.write(Path.Combine(Directory.CreateDirectory(Path.Combine(_fs, area, "Scenery")).FullName, area + ".bgl"));
        }

        private DirAirportData load(BglFiles.LoadMode mode) {
            _filesRead.Clear();
            _progress.Clear();
            _errors.Clear();
            DirAirportData airports = new DirAirportData();
            BglFiles.loadAirports(_cfg, _fs, _work, airports, mode,
                (total, processed) => _progress.Add(processed + "/" + total),
                null, file => _filesRead.Add(Path.GetFileName(file)), null, (file, error) => _errors.Add(Path.GetFileName(file)));
            return airports;
        }

        private static string describe(DirAirportData airports) {
            return string.Join("; ", airports.Values.Select(a => a.ICAO + " " + a.name + " " + a.city + ": " +
                string.Join(" ", a.RwyIx.Values.Select(r => r.ident + "@" + r.hdg + (r.hasILS ? "=" + r.ilsFrequency : ""))) +
                ", parkings " + string.Join(" ", a.ParkIx.Select(p => p.parkName + "/" + p.parkingNumber + "/" + p.parkType + "/" + p.radiusInMeters)) +
                ", deletes " + a.delIx.Count));
        }

        /// <summary>
        /// 08L takes the addon's heading 83 but base's 108.7 MHz, and 26R is 83 + 180. 08R and 26L
        /// are gone through the addon's delete record. The parkings come from base: (10, 9) is
        /// Gate/GateMedium and (11, 11) is Dock/DockGA.
        /// </summary>
        private const string Merged = "EDDM Franz Josef Strauss Munich: 08L@83=108.7 09@90 26R@263 27@270, parkings Gate/1/GateMedium/20 Dock/2/DockGA/15, deletes 1";

        [Fact]
        public void readFilesMergesHigherLayersOverLowerOnes() {
            DirAirportData airports = load(BglFiles.LoadMode.ReadFiles);

            Assert.Equal(Merged, describe(airports));
            // Two areas are loaded, with progress reported before the first and after each. Base
            // comes first by its lower layer, though scenery.cfg names the addon first.
            Assert.Equal(new[] { "0/2", "1/2", "2/2" }, _progress);
            Assert.Equal(new[] { "base.bgl", "addon.bgl" }, _filesRead);
        }

        [Fact]
        public void cacheFilesServeUnchangedFoldersAndChangedOnesAreReadAgain() {
            DirAirportData airports = load(BglFiles.LoadMode.ReadFiles);
            Assert.Equal(Merged, describe(airports));

            airports = load(BglFiles.LoadMode.ReadCacheChecked);
            // Unchanged folders are served from their cache files, one per area, in the same layer
            // order.
            Assert.Equal(new[] { "Bglcache1.bin", "Bglcache2.bin" }, _filesRead);
            Assert.Equal(Merged, describe(airports));

            BglBuilder changed = baseBgl().section(0x03, airport(0x03, "EDDF", 50.03, 8.57));
            writeBgl("base", changed);
            airports = load(BglFiles.LoadMode.ReadCacheChecked);
            // Rewriting base.bgl with EDDF added makes that folder be read again, while the addon
            // still comes from its cache. EDDF has no names, runways or parkings.
            Assert.Equal(new[] { "base.bgl", "Bglcache2.bin" }, _filesRead);
            Assert.Equal("EDDF  : , parkings , deletes 0; " + Merged, describe(airports));

            File.WriteAllText(Path.Combine(_work, "Bglcache2.bin"), "no cache");
            airports = load(BglFiles.LoadMode.ReadCacheChecked);
            // A cache file that cannot be read is reported through the error callback, and its
            // folder's BGL is read instead. Bglcache1 now yields EDDF, so it was rewritten when
            // base.bgl was read.
            Assert.Equal(new[] { "Bglcache1.bin", "addon.bgl" }, _filesRead);
            Assert.Equal(new[] { "Bglcache2.bin" }, _errors);
            Assert.Equal("EDDF  : , parkings , deletes 0; " + Merged, describe(airports));

            _cfg = Path.Combine(_dir, "missing.cfg");
            // Unchecked cache reading still loads everything with scenery.cfg gone.
            airports = load(BglFiles.LoadMode.ReadCacheUnchecked);
            Assert.Equal("EDDF  : , parkings , deletes 0; " + Merged, describe(airports));
        }

        [Fact]
        public void missingSceneryCfgOrWorkFolderLoadsNothing() {
            string cfg = _cfg;
            _cfg = Path.Combine(_dir, "missing.cfg");
            Assert.Empty(load(BglFiles.LoadMode.ReadFiles));

            _cfg = cfg;
            _work = Path.Combine(_dir, "missing");
            Assert.Empty(load(BglFiles.LoadMode.ReadFiles));
            // Without the work folder, nothing is loaded and progress is never reported.
            Assert.Empty(_progress);
        }
    }
}

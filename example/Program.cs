/*
 * Takes a scenery configuration file, a simulator folder and a work folder from the command line,
 * and an optional load mode as a fourth argument. BglFiles.loadAirports fills a DirAirportData
 * using that mode. The program then prints each airport with its runways, parkings and number of
 * delete records. Progress, status, files read, non-BGL files and per-file exceptions are printed
 * through the five callbacks.
 */
using System;
using sz.BglAnalyserJF;

// Loads the airports of a Flight Simulator installation and prints them.
class Program {
    static int Main(string[] args) {
        if (args.Length < 3) {
            Console.Error.WriteLine("usage: example <scenery.cfg> <FS folder> <work folder> [ReadFiles|ReadCacheChecked|ReadCacheUnchecked]");
            // Exit code 2 means wrong usage; a completed run returns 0.
            return 2;
        }
        // Without a fourth argument the mode is ReadFiles; any other text must exactly match an
        // enum member name, since Enum.Parse is case-sensitive here and throws otherwise.
        BglFiles.LoadMode mode = args.Length > 3 ? Enum.Parse<BglFiles.LoadMode>(args[3]) : BglFiles.LoadMode.ReadFiles;

        DirAirportData airports = new DirAirportData();
        BglFiles.loadAirports(args[0], args[1], args[2], airports, mode,
            (total, processed) => Console.WriteLine("progress: " + processed + " of " + total),
            status => Console.WriteLine("status: " + status),
            file => Console.WriteLine("read: " + file),
            file => Console.WriteLine("not a BGL file: " + file),
            (file, error) => Console.WriteLine("exception: " + file + ": " + error));

        foreach (BglAirportData airport in airports.Values) {
            Console.WriteLine($"{airport.ICAO} {airport.name}, {airport.city}, {airport.state_Prov}, {airport.country}  {airport.LatitudeString} {airport.LongitudeString} {airport.elevInFt} ft");
            foreach (BglRunwayData runway in airport.RwyIx.Values) {
                Console.WriteLine($"  runway {runway.ident} {runway.surfaceStr} {runway.length} x {runway.width} ft, hdg {runway.hdg:0.#}, ILS {runway.ilsICAO} {runway.ilsFrequencyNull}, lights edge {runway.LightsEdge} center {runway.LightsCenter}");
            }
            foreach (BglParkingData parking in airport.ParkIx) {
                Console.WriteLine($"  parking {parking.parkName} {parking.parkingNumber} {parking.parkType} radius {parking.radiusInMeters} m");
            }
            Console.WriteLine($"  delete records: {airport.delIx.Count}");
        }
        return 0;
    }
}

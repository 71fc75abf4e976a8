/*
 * Loads airport data from the active scenery areas of a simulator scenery config into one
 * DirAirportData, keeping a binary cache for each directory. loadAirports stores its collections,
 * callbacks and mode in static fields that every helper uses, so only one load can run at a time.
 * In ReadCacheUnchecked mode it reads every .bin cache file in the work directory. Otherwise it
 * collects scenery directories from the config, sorted by layer, and for each one either loads its
 * cache or parses its BGL files and rewrites the cache. Per-directory results are merged into the
 * statics, and then names and ILS data are attached to each airport.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace sz.BglAnalyserJF
{
public class BglFiles
{
  public delegate void BglFileOK(string bglFile);
  public delegate void BglFileWrongType(string bglFile);
  public delegate void BglFileException(string bglFile, string errText);
  public delegate void BglFileStatus(string status);
  public delegate void BglFileProgress(int nrDirsTotal, int nrDirsProcessed);
  
  /// <summary>
  /// ReadFiles ignores caches. ReadCacheChecked uses a cache only if its stored directory info
  /// matches the current BGL files. ReadCacheUnchecked skips that check and also skips the scenery
  /// config.
  /// </summary>
  public enum LoadMode { ReadFiles = 0, ReadCacheChecked, ReadCacheUnchecked };
  
  private const string Area = "Area.";
  private const string ScenerySubDir = "Scenery";

  public static void loadAirports(string FSSceneryFileName, string FSDir, string workdirName, DirAirportData airports,
                                  LoadMode mode, BglFileProgress progress)
  {
    loadAirports(FSSceneryFileName, FSDir, workdirName, airports, mode, progress, null, null, null, null);
  }
  
  public static void loadAirports(string FSSceneryFileName, string FSDir, string workdirName, DirAirportData airports,
                                  LoadMode mode, BglFileProgress progress,
                                  BglFileStatus fileStatus,
                                  BglFileOK fileOK, BglFileWrongType fileWrongType, BglFileException fileException)
  {
    // If the work directory is missing, the method returns without touching airports or any
    // callbacks.
    _workdir = new DirectoryInfo(workdirName);
    if (!_workdir.Exists)
      return;

    _airports = airports;
    _namelist = new DirNamelist();
    _ilsData = new DirIls();
    _bglDirs = null;
    _fileStatus = fileStatus;
    _fileOK = fileOK;
    _fileWrongType = fileWrongType;
    _fileException = fileException;
    _progress = progress;
    _mode = mode;
    if (mode == LoadMode.ReadCacheUnchecked)
    {
      analyzeBinDir(_workdir.FullName);
    }
    else
    {
      FileInfo fsinfo_scenery_cfg = new FileInfo(FSSceneryFileName);
      // A missing config file or base directory also returns early, before the combine step.
      if (!fsinfo_scenery_cfg.Exists)
        return;
      DirectoryInfo fsinfo_base = new DirectoryInfo(FSDir);
      if (!fsinfo_base.Exists)
        return;
      
      getBglDirs(fsinfo_scenery_cfg, fsinfo_base);
      
      // BglCache maps each scenery directory to a cache file name, and its save call runs only
      // after every directory is done.
      BglCache bglDict = new BglCache(_workdir.FullName);
      
      // In this branch progress counts directories. In the cache-only branch it counts .bin files.
      if (_progress != null)
        _progress(_bglDirs.Count, 0);
      
      for (int i = 0; i < _bglDirs.Count; ++i)
      {
        if (_fileStatus != null)
          _fileStatus("Analyzing dir " + _bglDirs[i]);
        analyzeDir(_bglDirs[i], bglDict);
        if (_progress != null)
          _progress(_bglDirs.Count, i + 1);
      }

      bglDict.save();
    }
    
    if (_fileStatus != null)
      _fileStatus("Combining data");
    // Runs for both branches, so names and ILS data are attached only after all sources are
    // merged.
    BglFile.combineAirportData(_airports, _namelist, _ilsData);
    if (_fileStatus != null)
      _fileStatus("finished");
  }

  /// <summary>
  /// Orders areas by layer first. Among Area.NNN sections with the same layer it orders by the
  /// parsed number, so Area.002 comes before Area.010. A section without the prefix, or a number
  /// that does not parse as Int16, compares as equal.
  /// </summary>
  private class LayerAndPath : IComparable
  {
    public LayerAndPath(string section, uint layer, string path)
    {
      _section = section;
      _layer = layer;
      _path = path;
    }
    
    public string path  { get { return _path; } }
    
    public int CompareTo(object o)
    {
      LayerAndPath lapOther = (LayerAndPath)o;
      if (_layer != lapOther._layer)
        return _layer.CompareTo(lapOther._layer);
      
      if (!_section.StartsWith(Area, StringComparison.InvariantCultureIgnoreCase) ||
          !lapOther._section.StartsWith(Area, StringComparison.InvariantCultureIgnoreCase))
        return 0;
      
      string nrStr = _section.Substring(Area.Length);
      string nrStrOther = lapOther._section.Substring(Area.Length);
      short sectionNr = 0, sectionNrOther = 0;
      try
      {
        sectionNr = Convert.ToInt16(nrStr);
        sectionNrOther = Convert.ToInt16(nrStrOther);
      }
      catch
      {
        sectionNr = 0;
        sectionNrOther = 0;
      }
      
      return sectionNr.CompareTo(sectionNrOther);
    }

    private string _section;
    private uint _layer;
    private string _path;
  }

  /// <summary>
  /// Keeps only Area sections whose Active value is "true" (in any case), whose Layer is above zero
  /// and that have a Local path, or a Remote one if Local is empty. A relative path is resolved
  /// against the simulator directory and "Scenery" is appended, so Local "Scenery\World" becomes
  /// &lt;FSDir&gt;\Scenery\World\Scenery.
  /// </summary>
  private static void getBglDirs(FileInfo FSSceneryFile, DirectoryInfo FSDirectory)
  {
    if (_fileStatus != null)
      _fileStatus("collecting BGL directories");
    _bglDirs = new List<string>();
    
    List<LayerAndPath> layersAndPaths = new List<LayerAndPath>();

    TIni ini = new TIni(FSSceneryFile.FullName);
    ini.BufferLen = 32767;
    Array sections = new Array[0];
    ini.ReadSections(ref sections);
    foreach (string sec in sections)
    {
      if (!sec.StartsWith(Area, StringComparison.InvariantCultureIgnoreCase))
        continue;
      string active = ini.ReadString(sec, "Active", "false");
      if (!active.Equals("true", StringComparison.InvariantCultureIgnoreCase))
        continue;
      // The -1 default means a section without a Layer entry is skipped.
      int layer = ini.ReadInteger(sec, "Layer", -1);
      if (layer <= 0)
        continue;
      string path = ini.ReadString(sec, "Local");
      if (path.Length == 0)
        path = ini.ReadString(sec, "Remote");
      if (path.Length == 0)
        continue;
      
      layersAndPaths.Add(new LayerAndPath(sec, (uint)layer, path));
    }
    
    // List.Sort is not stable, so entries that compare as equal may change their relative order.
    layersAndPaths.Sort();
    foreach (LayerAndPath lap in layersAndPaths)
    {
      string path = lap.path;
      if (!Path.IsPathRooted(path))
      {
        path = Path.Combine(FSDirectory.FullName, path);
      }
      path = Path.Combine(path, ScenerySubDir);
      _bglDirs.Add(path);
    }
  }
  
  /// <summary>
  /// Sorts by name length and then by ordinal name, so "9.bin" is read before "10.bin". Each file
  /// fills the local collections, which are then merged into the statics.
  /// </summary>
  private static void analyzeBinDir(string searchDir)
  {
    DirAirportData airports = new DirAirportData();
    DirNamelist namelist = new DirNamelist();
    DirIls ilsData = new DirIls();

    DirectoryInfo searchDirInfo = new DirectoryInfo(searchDir);
    if (!searchDirInfo.Exists)
      return;
    
    FileInfo[] files = searchDirInfo.GetFiles("*.bin");
    Array.Sort(files, (a, b) => a.Name.Length != b.Name.Length ? a.Name.Length.CompareTo(b.Name.Length) : string.CompareOrdinal(a.Name, b.Name));
    if (_progress != null)
      _progress(files.Length, 0);
    for (int i = 0; i < files.Length; ++i)
    {
      readCacheFile(files[i].FullName, airports, namelist, ilsData);
      if (_progress != null)
        _progress(files.Length, i + 1);
    }

    // A failed airport add is reported under its key and the merge goes on. The name and ILS adds
    // below have no such handler.
    foreach (KeyValuePair<string, BglAirportData> kvp in airports)
    {
      try
      {
        _airports.Add(kvp.Key, kvp.Value);
      }
      catch (Exception ex)
      {
        if (_fileException != null)
          _fileException(kvp.Key + " add airport", ex.Message);
      }
    }
    foreach (KeyValuePair<string, string[]> kvp in namelist)
      _namelist.Add(kvp.Key, kvp.Value);
    foreach (KeyValuePair<string, IlsData> kvp in ilsData)
      _ilsData.Add(kvp.Key, kvp.Value);
  }
  
  /// <summary>
  /// This overload has no mode check and no comparison. The stored directory info is read only to
  /// move the stream past it.
  /// </summary>
  private static bool readCacheFile(string cacheFilename, DirAirportData airports, DirNamelist namelist, DirIls ilsData)
  {
    bool valid = true;
    FileInfo cacheFile = new FileInfo(cacheFilename);
    if (!cacheFile.Exists)
      return false;
    
    FileStream cacheFileStream = null;
    BinaryReader stream = null;
    try
    {
      cacheFileStream = new FileStream(cacheFilename,
                                       FileMode.Open,
                                       FileAccess.Read);
      stream = new BinaryReader(cacheFileStream);
      BglDirInfo bglDirInfo = new BglDirInfo(stream);
      if (valid)
      {
        // The blocks must be read in the order saveCacheFile writes them: directory info,
        // airports, names, ILS.
        airports.load(stream);
        namelist.load(stream);
        ilsData.load(stream);
        valid = true;
        if (_fileOK != null)
          _fileOK(cacheFilename);
      }
    }
    catch (Exception ex)
    {
      if (_fileException != null)
        _fileException(cacheFilename, ex.Message);
      valid = false;
    }
    finally
    {
      if (stream != null)
        stream.Close();
      if (cacheFileStream != null)
        cacheFileStream.Close();
    }
    return valid;
  }

  /// <summary>
  /// A missing directory is skipped. Fresh collections per directory keep its data apart until it
  /// is merged. When the cache cannot be used, the BGL files are parsed and the cache is rewritten
  /// from them.
  /// </summary>
  private static void analyzeDir(string dirName, BglCache bglDict)
  {
    DirectoryInfo searchDir = new DirectoryInfo(dirName);
    if (!searchDir.Exists)
      return;
    
    FileInfo[] files = searchDir.GetFiles("*.bgl");
    DirAirportData airports = new DirAirportData();
    DirNamelist namelist = new DirNamelist();
    DirIls ilsData = new DirIls();

    string cacheFilename = bglDict.mapSceneryDir(dirName);
    
    bool validCacheFile = readCacheFile(cacheFilename, files, airports, namelist, ilsData);

    if (!validCacheFile)
    {
      readBglFiles(files, airports, namelist, ilsData);
      // Exceptions from writing the cache are not caught here and end the whole load.
      saveCacheFile(cacheFilename,  files, airports, namelist, ilsData);
    }
    
    foreach (KeyValuePair<string, BglAirportData> kvp in airports)
    {
      try
      {
        _airports.Add(kvp.Key, kvp.Value);
      }
      catch (Exception ex)
      {
        if (_fileException != null)
          _fileException(kvp.Key + " add airport", ex.Message);
      }
    }
    foreach (KeyValuePair<string, string[]> kvp in namelist)
      _namelist.Add(kvp.Key, kvp.Value);
    foreach (KeyValuePair<string, IlsData> kvp in ilsData)
      _ilsData.Add(kvp.Key, kvp.Value);
  }
  
  /// <summary>
  /// In ReadFiles mode this returns false at once, so BGL files are always parsed. In
  /// ReadCacheChecked mode a stored directory info that differs from the current files makes the
  /// cache invalid without any callback.
  /// </summary>
  private static bool readCacheFile(string cacheFilename, FileInfo[] files, DirAirportData airports, DirNamelist namelist, DirIls ilsData)
  {
    bool valid = true;

    if (_mode == LoadMode.ReadFiles)
      return false;
    
    FileInfo cacheFile = new FileInfo(cacheFilename);
    if (!cacheFile.Exists)
      return false;

    BglDirInfo searchInfo = new BglDirInfo(files);
    
    FileStream cacheFileStream = null;
    BinaryReader stream = null;
    try
    {
      cacheFileStream = new FileStream(cacheFilename,
                                       FileMode.Open,
                                       FileAccess.Read);
      stream = new BinaryReader(cacheFileStream);
      BglDirInfo bglDirInfo = new BglDirInfo(stream);
      if (_mode == LoadMode.ReadCacheChecked && bglDirInfo.CompareTo(searchInfo) != 0)
        valid = false;
      if (valid)
      {
        airports.load(stream);
        namelist.load(stream);
        ilsData.load(stream);
        valid = true;
        if (_fileOK != null)
          _fileOK(cacheFilename);
      }
    }
    catch (Exception ex)
    {
      if (_fileException != null)
        _fileException(cacheFilename, ex.Message);
      valid = false;
    }
    finally
    {
      if (stream != null)
        stream.Close();
      if (cacheFileStream != null)
        cacheFileStream.Close();
    }
    return valid;
  }

  private static void saveCacheFile(string cacheFilename, FileInfo[] files, DirAirportData airports, DirNamelist namelist, DirIls ilsData)
  {
    FileStream cacheFileStream = null;
    BinaryWriter stream = null;
    // FileMode.Create replaces any existing cache. The layout is directory info, then airports,
    // names and ILS.
    BglDirInfo searchInfo = new BglDirInfo(files);
    try
    {
      cacheFileStream = new FileStream(cacheFilename,
                                       FileMode.Create,
                                       FileAccess.Write);
      stream = new BinaryWriter(cacheFileStream);
      searchInfo.dump(stream);
      airports.dump(stream);
      namelist.dump(stream);
      ilsData.dump(stream);
    }
    catch (Exception ex)
    {
      throw ex;
    }
    finally
    {
      if (stream != null)
        stream.Close();
      if (cacheFileStream != null)
        cacheFileStream.Close();
    }
  }
  
  /// <summary>
  /// Each file is handled on its own. An invalid header triggers the wrong-type callback and an
  /// exception triggers the exception callback, and both go on to the next file.
  /// </summary>
  private static void readBglFiles(FileInfo[] files, DirAirportData airports, DirNamelist namelist, DirIls ilsData)
  {
    foreach (FileInfo bglFile in files)
    {
      try
      {
        bool valid = BglFile.extractAirports(bglFile.FullName, airports, namelist, ilsData);
        if (valid)
        {
          if (_fileOK != null)
            _fileOK(bglFile.FullName);
        }
        else if (_fileWrongType != null)
          _fileWrongType(bglFile.FullName);
      }
      catch (Exception ex)
      {
        if (_fileException != null)
          _fileException(bglFile.FullName, ex.Message);
      }
    }
  }

  /// <summary>
  /// These fields are reset at the start of each loadAirports call and shared by all the helpers
  /// above.
  /// </summary>
  private static DirAirportData _airports;
  private static DirNamelist _namelist;
  private static DirIls _ilsData;
  private static List<string> _bglDirs;
  private static BglFileStatus _fileStatus;
  private static BglFileOK _fileOK;
  private static BglFileWrongType _fileWrongType;
  private static BglFileException _fileException;
  private static BglFileProgress _progress;
  private static DirectoryInfo _workdir;
  private static LoadMode _mode;
}

public class BglFile
{
  private const string noValidBglFile = "invalid BGL file";

  /// <summary>
  /// Returns false only when the header is invalid, and otherwise true. It makes three passes over
  /// the sections from the same start position: names first, then ILS data, then airports.
  /// Exceptions propagate after the streams are closed.
  /// </summary>
  public static bool extractAirports(string bglFileName, DirAirportData airports, DirNamelist namelist, DirIls ilsData)
  {
    FileStream f = null;
    BinaryReader stream = null;
    try
    {
      f = new FileStream(bglFileName, FileMode.Open, FileAccess.Read);
      stream = new BinaryReader(f);
      BglFileHeader bglFileHeader = new BglFileHeader(stream);
      if (!bglFileHeader.isValid)
        return false;
      
      bglFileHeader.decompile();
      
      // This position is just past the decoded header, and each pass seeks back to it.
      long streamStartPos = stream.BaseStream.Position;
      for (int i = 0; i < bglFileHeader.nrSectionPointers; ++i)
      {
        BglSection section = new BglSection(stream);
        section.extractNamelist(namelist);
      }
      
      stream.BaseStream.Seek(streamStartPos, SeekOrigin.Begin);
      for (int i = 0; i < bglFileHeader.nrSectionPointers; ++i)
      {
        BglSection section = new BglSection(stream);
        section.extractIlsData(ilsData);
      }
      
      stream.BaseStream.Seek(streamStartPos, SeekOrigin.Begin);
      for (int i = 0; i < bglFileHeader.nrSectionPointers; ++i)
      {
        BglSection section = new BglSection(stream);
        section.extractAirportData(airports);
      }
    }
    catch (Exception ex)
    {
      throw ex;
    }
    finally
    {
      if (stream != null)
        stream.Close();
      if (f != null)
        f.Close();
    }
    return true;
  }

  /// <summary>
  /// Names are looked up by airport key and may be absent. Each airport receives the whole ILS
  /// collection.
  /// </summary>
  public static void combineAirportData(DirAirportData airports, DirNamelist namelist, DirIls ilsData)
  {
    string[] names;
    foreach (KeyValuePair<string, BglAirportData> kvp in airports)
    {
      if (namelist.TryGetValue(kvp.Key, out names))
        kvp.Value.setNames(names);
      kvp.Value.setIls(ilsData);
    }
  }

  /// <summary>
  /// For example, DirDeleteData finding 0x12 gives: sz.BglAnalyserJF.DirDeleteData: invalid BGL
  /// file; expected ID "0x55", found "0x12".
  /// </summary>
  internal static string getExceptionStrExpectedFound(object o, string context, string expected, string found)
  {
    return o.GetType().ToString() + ": invalid BGL file; expected " + context +
      " \"" + expected + "\", found \"" + found + "\"";
  }
}

} // namespace sz.BglAnalyserJF

/*
 * Parses a runway subrecord from an airport record. It checks the leading id, reads fixed-layout
 * fields that include both ends' numbers, designators and packed ILS idents, and skips bytes it
 * does not use. Coordinates, elevation and sizes are converted when the properties are read.
 * extractRunways splits one header into two BglRunwayData entries, one for each end.
 */
using System;
using System.IO;

namespace sz.BglAnalyserJF
{
internal class AirportRunwayHeader
{
  public AirportRunwayHeader(BinaryReader reader)
  {
    decompile(reader);
  }
  
  protected void decompile(BinaryReader reader)
  {
    _id = reader.ReadUInt16();
    // A wrong id stops parsing with a FileLoadException whose text shows the expected and found
    // values in hex. At that point the reader has consumed only the two id bytes.
    if (_id != (UInt16)AirportRecord.SubrecordType.Runway)
    {
      string msg = BglFile.getExceptionStrExpectedFound(this, "Id", "0x" + ((UInt16)AirportRecord.SubrecordType.Runway).ToString("X02"), "0x" + _id.ToString("X02"));
      FileLoadException ex = new FileLoadException(msg);
      throw ex;
    }
    _size = reader.ReadUInt32();
    _surface = (BglRunwayData.Surface)reader.ReadUInt16();
    _primaryRunwayNumber = reader.ReadByte();
    _primaryRunwayDesignator = (BglRunwayData.Designator)reader.ReadByte();
    _secondaryRunwayNumber = reader.ReadByte();
    _secondaryRunwayDesignator = (BglRunwayData.Designator)reader.ReadByte();
    // Each packed ILS ident is kept raw here and decoded later by BglRunwayData.
    _primaryIcaoCoded = reader.ReadUInt32();
    _secondaryIcaoCoded = reader.ReadUInt32();
    _longitude = reader.ReadInt32();
    _latitude = reader.ReadInt32();
    _elevation = reader.ReadInt32();
    _length = reader.ReadSingle();
    _width = reader.ReadSingle();
    _heading = reader.ReadSingle();
    // Skips 6 bytes, reads the light flags byte, then skips 1 more byte, so the reader ends just
    // past the fixed fields.
    reader.BaseStream.Seek(6, SeekOrigin.Current);
    _lightFlags = reader.ReadByte();
    reader.BaseStream.Seek(1, SeekOrigin.Current);
  }

  /// <summary>
  /// Adds the primary end first and then the secondary end, each keyed by its generated ident, for
  /// example "09L" and "27R".
  /// </summary>
  public void extractRunways(DirRunwayData runwayList)
  {
    BglRunwayData rwyData = new BglRunwayData(this, true);
    runwayList.Add(rwyData.ident, rwyData);
    rwyData = new BglRunwayData(this, false);
    runwayList.Add(rwyData.ident, rwyData);
  }

  public BglRunwayData.Surface surface           { get { return _surface; } }
  
  public byte primaryRunwayNumber                { get { return _primaryRunwayNumber; } }
  public BglRunwayData.Designator primaryRunwayDesignator { get { return _primaryRunwayDesignator; } }
  public uint primaryIcaoCoded                   { get { return _primaryIcaoCoded; } }
  public byte secondaryRunwayNumber              { get { return _secondaryRunwayNumber; } }
  public BglRunwayData.Designator secondaryRunwayDesignator { get { return _secondaryRunwayDesignator; } }
  public uint secondaryIcaoCoded                 { get { return _secondaryIcaoCoded; } }
  
  public double longitude                        { get { return BglConverter.longitude(_longitude); } }
  public double latitude                         { get { return BglConverter.latitude(_latitude); } }
  public double altitude                         { get { return BglConverter.elevation(_elevation); } }
  public float heading                           { get { return _heading; } }
  
  /// <summary>
  /// Length and width are stored as float meters and given as whole feet, truncated by the int
  /// cast.
  /// </summary>
  public int lengthInFeet                        { get { return (int)SzUtils.metersToFeet(_length); } }
  public int widthInFeet                         { get { return (int)SzUtils.metersToFeet(_width); } }
  
  public byte lightFlags                         { get { return _lightFlags; } }
  
  private UInt16 _id;
  private UInt32 _size;
  private BglRunwayData.Surface _surface;
  private byte _primaryRunwayNumber;
  private BglRunwayData.Designator _primaryRunwayDesignator;
  private byte _secondaryRunwayNumber;
  private BglRunwayData.Designator _secondaryRunwayDesignator;
  private UInt32 _primaryIcaoCoded, _secondaryIcaoCoded;
  private Int32 _longitude, _latitude, _elevation;
  private float _length, _width, _heading;
  private byte _lightFlags;
}

} // namespace sz.BglAnalyserJF

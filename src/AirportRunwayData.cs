/*
 * Holds the data for one runway end. AirportDeleteRunway reads a 4-byte delete entry whose two end
 * designators share one byte. BglRunwayData is built from an AirportRunwayHeader for either end.
 * It derives that end's ident string and turns the stored heading around when it belongs to the
 * opposite end. It can be written to a cache stream by dump and read back by the BinaryReader
 * constructor, so the two must keep the same field order. genIdent formats runway numbers up to 36
 * as two digits and higher numbers as compass points.
 */
using System;
using System.Text;
using System.IO;

namespace sz.BglAnalyserJF

{
  /// <summary>
  /// Reads four single bytes: surface, primary number, secondary number and packed designators.
  /// </summary>
  internal class AirportDeleteRunway
  {
    public AirportDeleteRunway(BinaryReader reader)
    {
      decompile(reader);
    }
    
    protected void decompile(BinaryReader reader)
    {
      _surface = (BglRunwayData.Surface)reader.ReadByte();
      _primaryRunwayNumber = reader.ReadByte();
      _secondaryRunwayNumber = reader.ReadByte();
      _designators = reader.ReadByte();
    }
    
    public string primaryIdent            { get { return BglRunwayData.genIdent(primaryRunwayNumber, primaryRunwayDesignator); } }
    public string secondaryIdent            { get { return BglRunwayData.genIdent(secondaryRunwayNumber, secondaryRunwayDesignator); } }
  
    public byte primaryRunwayNumber { get { return _primaryRunwayNumber; } }
    public byte secondaryRunwayNumber { get { return _secondaryRunwayNumber; } }
    /// <summary>
    /// The low nibble is the primary designator and the high nibble the secondary one, so 0x21
    /// gives primary Left and secondary Right.
    /// </summary>
    public BglRunwayData.Designator primaryRunwayDesignator { get { return (BglRunwayData.Designator)(_designators & 15); } }
    public BglRunwayData.Designator secondaryRunwayDesignator { get { return (BglRunwayData.Designator)(_designators / 16); } }
    
    private BglRunwayData.Surface _surface;
    private byte _primaryRunwayNumber, _secondaryRunwayNumber;
    private byte _designators;
  }

  public class BglRunwayData
  {
    public enum LightFlags : byte { None = 0, Low = 1, Medium = 2, High = 3 };
    public enum Designator : byte { None, Left, Right, Center, Water };
    
    public enum Surface : ushort
    {
      Asphalt = 4,
      Bituminous = 17,
      Brick = 18,
      Clay = 7,
      Coral = 13,
      Concrete = 0,
      Dirt = 12,
      Grass = 1,
      Gravel = 14,
      Ice = 9,
      Macadam = 19,
      OilTreated = 15,
      Planks = 20,
      Sand = 21,
      Shale = 22,
      Snow = 8,
      StellMats = 16,
      Tarmac = 23,
      Water = 2,
      Unknown = 254
    };
    
    public string ident                { get { return _ident; } }
    
    public short number                { get { return _number; } }
    public Surface surface             { get { return _surface; } }
    public string surfaceStr           { get { return _surface.ToString(); } }
    
    public double lat                  { get { return _latitude; } }
    public string LatitudeString       { get { return SzUtils.latFltToStrDegMin(lat); } }
    public string LatitudeStringSec    { get { return SzUtils.latFltToStrDegMinSec(lat); } }
    public double lon                  { get { return _longitude; } }
    public string LongitudeString      { get { return SzUtils.lonFltToStrDegMin(lon); } }
    public string LongitudeStringSec   { get { return SzUtils.lonFltToStrDegMinSec(lon); } }
    public double AltitudeInMeters     { get { return _altitude; } }
    public int AltitudeInFt            { get { return (int)SzUtils.metersToFeet(_altitude); } }
    
    public double hdg                  { get { return _heading; } }
    
    public int length                  { get { return _length; } }
    /// <summary>
    /// The int cast truncates the converted value to a whole number before it is returned as a
    /// float, and the same happens for widthInMeters.
    /// </summary>
    public float lengthInMeters        { get { return (int)SzUtils.feetToMeters(_length); } }
    
    public int width                   { get { return _width; } }
    public float widthInMeters         { get { return (int)SzUtils.feetToMeters(_width); } }
    
    /// <summary>
    /// Whether there is an ILS is inferred only from a non-empty ILS ident, and ilsFrequencyNull
    /// below depends on this.
    /// </summary>
    public bool hasILS                 { get { return _ilsIcao.Length > 0; } }

    public string ilsICAO              { get { return _ilsIcao; } }
    public double ilsFrequency         { get { return _ilsFrequency; } set { _ilsFrequency = value; } }
    public double? ilsFrequencyNull    { get { if (hasILS) return _ilsFrequency; else return null; } }

    public bool HasLights              { get { return LightsEdge != LightFlags.None || LightsCenter != LightFlags.None; } }
    public BglRunwayData.LightFlags LightsEdge { get { return _lightsEdge; } }
    public BglRunwayData.LightFlags LightsCenter { get { return _lightsCenter; } }
    public bool LightsIsCenterRed      { get { return _lightsIsCenterRed; } }
    
    public BglRunwayData()
    {
    }

    /// <summary>
    /// Values the two ends share, such as surface, position and size, are copied unchanged from the
    /// header. Only the number, designator and ILS ident come from the end selected by primary.
    /// </summary>
    internal BglRunwayData(AirportRunwayHeader runway, bool primary)
    {
      _number = primary ? runway.primaryRunwayNumber : runway.secondaryRunwayNumber;
      _designator = primary ? runway.primaryRunwayDesignator : runway.secondaryRunwayDesignator;
      uint icaoCoded = primary ? runway.primaryIcaoCoded : runway.secondaryIcaoCoded;

      // The ILS ident is decoded from the packed value stored for this end.
      _ilsIcao = BglConverter.icao(icaoCoded, 0);
      _ident = genIdent(_number, _designator);
      _surface = runway.surface;
      _longitude = runway.longitude;
      _latitude = runway.latitude;
      _altitude = runway.altitude;
      _heading = runway.heading;
      _length = runway.lengthInFeet;
      _width = runway.widthInFeet;
      
      // This is the heading the number implies. Numbers up to 36 are tens of degrees, and 37
      // onward step through compass points at 45 degrees each, so 9 gives 90 and 39 gives
      // (39-37)*45 = 90.
      double calcHdg = _number <= _MaxRegularIdent ? _number * 10 : (_number - _MaxRegularIdent - 1) * 45;
      double diffHdg = Math.Abs(calcHdg - _heading);
      
      // A gap of 90 to 270 degrees means the stored heading points the other way, so it is turned
      // by 180. For example, number 27 with heading 92.3 gives a gap of 177.7 and a new heading of
      // 272.3. Number 9 with heading 271 gives 451, which wraps to 91. Number 36 with heading 2
      // gives a gap of 358, so nothing changes.
      if (diffHdg >= 90 && diffHdg < 270)
      {
        _heading += 180;
        while (_heading > 360)
          _heading -= 360;
      }

      // Bit 4 marks red center lights.
      _lightsEdge = (LightFlags)(runway.lightFlags & 3);	// bits 0 and 1
      _lightsCenter = (LightFlags)((runway.lightFlags >> 2) & 3);	// bits 2 and 3
      _lightsIsCenterRed = (runway.lightFlags & 16) == 16;
    }

    
    /// <summary>
    /// Builds the ident from the number and designator: (9, Left) gives "09L" and (40, None) gives
    /// "SE". The number must be at most 44 to stay within the compass table, and None adds no
    /// letter.
    /// </summary>
    internal static string genIdent(byte num, Designator designator)
    {
      StringBuilder sb = new StringBuilder(3);
      if (num <= _MaxRegularIdent)
        sb.Append(num.ToString("D2"));
      else
        sb.Append(_IdentStringsAbove36[num - _MaxRegularIdent - 1]);
      switch (designator)
      {
        case Designator.Center:   sb.Append('C'); break;
        case Designator.Left:   sb.Append('L'); break;
        case Designator.Right:   sb.Append('R'); break;
        case Designator.Water:   sb.Append('W'); break;
      }
      return sb.ToString();
    }

    /// <summary>
    /// 36 is the highest runway number written as digits. Higher numbers index into the compass
    /// strings below.
    /// </summary>
    static private byte _MaxRegularIdent = 36;
    static private string[] _IdentStringsAbove36 = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };
    
    /// <summary>
    /// The fields are written in a fixed order that the BinaryReader constructor reads back one for
    /// one. Strings are length-prefixed by BinaryWriter.
    /// </summary>
    internal void dump(BinaryWriter stream)
    {
      stream.Write(_ident);
      stream.Write(_number);
      stream.Write((byte)_designator);
      stream.Write((UInt16)_surface);
      stream.Write(_ilsIcao);
      stream.Write(_ilsFrequency);
      stream.Write(_longitude);
      stream.Write(_latitude);
      stream.Write(_altitude);
      stream.Write(_heading);
      stream.Write(_length);
      stream.Write(_width);
      stream.Write((byte)_lightsEdge);
      stream.Write((byte)_lightsCenter);
      stream.Write(_lightsIsCenterRed);
    }

    /// <summary>
    /// Reads the fields in the order dump writes them. When pId is 345 the three light fields are
    /// not read and keep their defaults, None and false.
    /// </summary>
    internal BglRunwayData(BinaryReader stream, int pId)
    {
      _ident = stream.ReadString();
      _number = stream.ReadByte();
      _designator = (Designator)stream.ReadByte();
      _surface = (Surface)stream.ReadUInt16();
      _ilsIcao = stream.ReadString();
      _ilsFrequency = stream.ReadDouble();
      _longitude = stream.ReadDouble();
      _latitude = stream.ReadDouble();
      _altitude = stream.ReadDouble();
      _heading = stream.ReadDouble();
      _length = stream.ReadInt32();
      _width = stream.ReadInt32();
      if (pId != 345)
      {
        _lightsEdge = (LightFlags)stream.ReadByte();
        _lightsCenter = (LightFlags)stream.ReadByte();
        _lightsIsCenterRed = stream.ReadBoolean();
      }
    }

    protected byte _number;
    protected Designator _designator;
    protected Surface _surface;
    protected string _ident = "";
    protected string _ilsIcao = "";
    protected double _ilsFrequency;
    private double _longitude, _latitude, _altitude, _heading;
    protected int _length, _width;
    private LightFlags _lightsEdge, _lightsCenter;
    private bool _lightsIsCenterRed;
  }
}

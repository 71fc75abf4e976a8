/*
 * Reads one airport parking subrecord: a packed 32-bit flags word split into name, pushback, type,
 * parking number and airline-code count, followed by radius, heading and integer coordinates. Both
 * constructors go through the same protected reader, and the type id passed to it picks the
 * layout. The FSX layout has 16 more bytes before the coordinates. The reader is left just past
 * the trailing airline codes.
 */
using System.IO;

namespace sz.BglAnalyserJF
{

internal class AirportParkingSubRecord
{
  public AirportParkingSubRecord(BinaryReader reader)
  {
    decompile(reader, AirportRecord.SubrecordType.Parking);
  }
  /// <summary>
  /// Lets the FSX subclass run the protected reader itself with its own type id.
  /// </summary>
  protected AirportParkingSubRecord() {}

  protected void decompile(BinaryReader reader, AirportRecord.SubrecordType typeId)
  {
    // Bits 0-5 hold the name, 6-7 pushback, 8-11 type, 12-23 number and 24-31 the code count. For
    // example, 0x02005305 gives name 5, pushback 0, type 3, number 5 and 2 airline codes.
    _flags = reader.ReadUInt32();

    _parkName = (BglParkingData.ParkName)(_flags & 63);
    _pushback = (BglParkingData.Pushback)((_flags / 64) & 3);
    _parkType = (BglParkingData.ParkType)((_flags / 256) & 15);
    _parkingNumber = (ushort)((_flags / 4096) & 4095);
    _nrAirlineCodes = (ushort)(_flags / 16777216);
    _radius = reader.ReadSingle();
    _heading = reader.ReadSingle();
    // These 16 bytes are skipped unread so that the coordinates line up.
    if (typeId == AirportRecord.SubrecordType.Parking_FSX)
      reader.BaseStream.Seek(16, SeekOrigin.Current);
    _longitude = reader.ReadInt32();
    _latitude = reader.ReadInt32();
    // Each airline code takes 4 bytes, so skipping count*4 leaves the reader at the next record.
    reader.BaseStream.Seek(_nrAirlineCodes * 4, SeekOrigin.Current);
  }

  public ushort parkingNumber  { get { return _parkingNumber; } }
  public BglParkingData.ParkType parkType { get { return _parkType; } }
  public BglParkingData.ParkName parkName { get { return _parkName; } }
  
  public float radiusInMeters  { get { return _radius; } }
  public int radiusInFeet      { get { return (int)SzUtils.metersToFeet(_radius); } }
  public float heading         { get { return _heading; } }
  
  public double longitude { get { return BglConverter.longitude(_longitude); } }
  public double latitude  { get { return BglConverter.latitude(_latitude); } }

  private uint _flags;
  private BglParkingData.ParkName _parkName;
  private BglParkingData.Pushback _pushback;
  private BglParkingData.ParkType _parkType;
  private ushort _parkingNumber, _nrAirlineCodes;
  private float _radius, _heading;
  private int _longitude, _latitude;
}

internal class AirportParkingSubRecord_FSX : AirportParkingSubRecord
{
  public AirportParkingSubRecord_FSX(BinaryReader reader)
  {
    decompile(reader, AirportRecord.SubrecordType.Parking_FSX);
  }
}

} // namespace sz.BglAnalyserJF

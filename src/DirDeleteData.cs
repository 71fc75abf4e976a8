/*
 * A list of BglDeleteData that dump writes to a cache stream as a short marker, an Int32 count and
 * then each entry. load throws FileLoadException when the marker differs, and otherwise appends
 * the entries to this list.
 */
using System.IO;
using System.Collections.Generic;

namespace sz.BglAnalyserJF
{
internal class DirDeleteData : List<BglDeleteData>
{
  /// <summary>
  /// Marker that is written first and checked on load.
  /// </summary>
  private const short _id = 85;
  
  internal void dump(BinaryWriter stream)
  {
    stream.Write(_id);
    stream.Write(Count);
    foreach (BglDeleteData d in this)
      d.dump(stream);
  }
  
  internal void load(BinaryReader stream)
  {
    short id = stream.ReadInt16();
    if (id != _id)
    {
      string msg = BglFile.getExceptionStrExpectedFound(this, "ID", "0x" + _id.ToString("X02"), "0x" + id.ToString("X02"));
      FileLoadException ex = new FileLoadException(msg);
      throw ex;
    }
    int nrEntries = stream.ReadInt32();
    for (int i = 0; i < nrEntries; ++i)
    {
      BglDeleteData d = new BglDeleteData(stream);
      Add(d);
    }
  }
}

} // namespace sz.BglAnalyserJF

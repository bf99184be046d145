namespace DataObjects.NET.FullText
{
  /// <summary>
  /// Base of the full-text search drivers (declaration only: no full-text driver is in the build).
  /// </summary>
  public abstract class FtsDriver
  {
  }
}

namespace DataObjects.NET.FullText.Drivers.Native
{
  /// <summary>
  /// The full-text driver that uses the database's own full-text search (declaration only).
  /// </summary>
  public abstract class NativeFtsDriver : FtsDriver
  {
  }
}

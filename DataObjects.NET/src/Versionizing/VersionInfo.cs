namespace DataObjects.NET.Versionizing
{
  /// <summary>
  /// Describes one stored version of a <see cref="DataObject"/> (versionizing extension; no driver of
  /// the build supports it).
  /// </summary>
  public class VersionInfo
  {
  }
}

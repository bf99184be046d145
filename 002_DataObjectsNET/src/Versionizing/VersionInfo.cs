namespace DataObjects.NET.Versionizing
{
  using System;

  /// <summary>
  /// Describes one stored version of a <see cref="DataObject"/> (versionizing extension; no driver of
  /// the build supports it).
  /// </summary>
  [Serializable]
  public class VersionInfo
  {
  }
}

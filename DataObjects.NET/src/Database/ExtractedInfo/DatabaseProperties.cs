namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes the extracted properties of a database.
  /// </summary>
  public struct DatabaseProperties
  {
  }
}

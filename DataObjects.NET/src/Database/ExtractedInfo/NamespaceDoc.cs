namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Contains classes that describes the database objects extracted from the actual database 
  /// by the data provider.
  /// </summary>
  internal class NamespaceDoc
  {
  }
}

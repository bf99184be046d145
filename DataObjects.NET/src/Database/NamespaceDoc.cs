namespace DataObjects.NET.Database
{
  /// <summary>
  /// Storage driver class which maintain support 
  /// for different database engines.
  /// </summary>
  internal class NamespaceDoc
  {
  }
}

namespace DataObjects.NET
{
  /// <summary>
  /// Kind of a data service type.
  /// </summary>
  public enum DataServiceType
  {
  }
}

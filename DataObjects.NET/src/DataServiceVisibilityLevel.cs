namespace DataObjects.NET
{
  /// <summary>
  /// Visibility level of a data service.
  /// </summary>
  public enum DataServiceVisibilityLevel
  {
    Default
  }
}

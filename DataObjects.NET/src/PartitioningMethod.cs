namespace DataObjects.NET
{
  /// <summary>
  /// Method of table partitioning.
  /// </summary>
  public enum PartitioningMethod
  {
    Range,
    Hash,
    List,
    ObjectType
  }
}

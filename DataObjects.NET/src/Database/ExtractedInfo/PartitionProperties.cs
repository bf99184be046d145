namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes an extracted partition.
  /// </summary>
  public struct PartitionProperties
  {
  }
}

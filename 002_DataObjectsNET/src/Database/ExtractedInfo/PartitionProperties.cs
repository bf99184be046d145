namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes an extracted partition.
  /// </summary>
  public struct PartitionProperties
  {
    /// <summary>The name.</summary>
    public string Name;
  }
}

namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes an extracted index.
  /// </summary>
  public struct IndexProperties
  {
    /// <summary>The name.</summary>
    public string Name;

    /// <summary>Whether the index is the primary key.</summary>
    public bool IsPrimary;

    /// <summary>Whether the index is unique.</summary>
    public bool IsUnique;

    /// <summary>Whether the index is clustered.</summary>
    public bool IsClustered;

    /// <summary>Whether the index is a full-text index.</summary>
    public bool IsFullText;

    /// <summary>The fill factor.</summary>
    public double FillFactor;

    /// <summary>The names of the indexed columns, in order.</summary>
    public string[] Columns;
  }
}

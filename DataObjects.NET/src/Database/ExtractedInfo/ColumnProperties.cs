namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes an extracted column.
  /// </summary>
  public struct ColumnProperties
  {
    /// <summary>The name.</summary>
    public string Name;

    /// <summary>The storage type.</summary>
    public SqlType SqlType;

    /// <summary>The length, or the precision of a decimal.</summary>
    public int Size;

    /// <summary>The scale of a decimal.</summary>
    public int FractionalSize;

    /// <summary>Whether the column allows nulls.</summary>
    public bool IsNullable;

    /// <summary>The collation.</summary>
    public SqlCollation SqlCollation;

    /// <summary>Whether the column takes its values from a generator.</summary>
    public bool AutoIncrement;
  }
}

namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes an extracted foreign key constraint.
  /// </summary>
  public struct ForeignKeyConstraintProperties
  {
    /// <summary>The name.</summary>
    public string Name;

    /// <summary>The referencing columns.</summary>
    public string[] Columns;

    /// <summary>The referenced table.</summary>
    public string PrimaryKeyTable;

    /// <summary>The referenced columns.</summary>
    public string[] PrimaryKeyTableColumns;

    /// <summary>Whether deletes cascade.</summary>
    public bool OnDeleteCascade;

    /// <summary>Whether updates cascade.</summary>
    public bool OnUpdateCascade;
  }
}

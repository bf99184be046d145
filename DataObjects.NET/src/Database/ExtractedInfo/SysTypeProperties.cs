namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes a type registered in the system types table.
  /// </summary>
  public struct SysTypeProperties
  {
    /// <summary>The full name of the type.</summary>
    public string Name;

    /// <summary>The type id.</summary>
    public int ID;
  }
}

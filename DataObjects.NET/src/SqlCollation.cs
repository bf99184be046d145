namespace DataObjects.NET
{
  /// <summary>
  /// Collation of a character column.
  /// </summary>
  public enum SqlCollation
  {
    None = 0,
    Neutral,
    Unicode
  }
}

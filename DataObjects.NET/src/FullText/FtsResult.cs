namespace DataObjects.NET.FullText
{
  /// <summary>
  /// Result of a full-text search made outside the database (declaration only: no full-text driver is in the build).
  /// </summary>
  public abstract class FtsResult
  {
    /// <summary>Returns the found ids as an SQL list or sub-select for <c>in (...)</c>.</summary>
    public abstract string ConvertToSqlInExpression();
  }
}

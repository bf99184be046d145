namespace DataObjects.NET.FullText
{
  /// <summary>
  /// A full-text search condition of a query (declaration only: nothing in the build makes one).
  /// </summary>
  public abstract class FtsCondition
  {
    /// <summary>Gets the culture to search in; null means all cultures.</summary>
    public abstract Culture Culture { get; }
    /// <summary>Gets the search mode.</summary>
    public abstract FtsMode Mode { get; }
    /// <summary>Gets the condition text.</summary>
    public abstract string Condition { get; }
  }
}

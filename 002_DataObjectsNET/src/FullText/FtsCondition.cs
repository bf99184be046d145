namespace DataObjects.NET.FullText
{
  using System;

  /// <summary>
  /// A full-text search condition of a query.
  /// </summary>
  [Serializable]
  public class FtsCondition
  {
    private Culture culture;
    private FtsMode mode;
    private string condition;

    /// <summary>Gets the culture to search in; null means all cultures.</summary>
    public Culture Culture { get { return culture; } }
    /// <summary>Gets the search mode.</summary>
    public FtsMode Mode { get { return mode; } }
    /// <summary>Gets the condition text.</summary>
    public string Condition { get { return condition; } }

    public FtsCondition(Culture culture, FtsMode mode, string condition)
    {
      this.culture = culture;
      this.mode = mode;
      this.condition = condition;
    }
  }
}

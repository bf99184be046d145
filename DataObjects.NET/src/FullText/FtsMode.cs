namespace DataObjects.NET.FullText
{
  /// <summary>
  /// Mode of a full-text search condition.
  /// </summary>
  public enum FtsMode
  {
    Like
  }
}

namespace DataObjects.NET
{
  /// <summary>
  /// How a range of collection items is taken relative to a given item id.
  /// </summary>
  public enum RangeType
  {
    Equal,
    Greater,
    GreaterOrEqual,
    Less,
    LessOrEqual
  }
}

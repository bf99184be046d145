namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// The side of a range partition that holds its boundary value.
  /// </summary>
  public enum RangeBoundaryType
  {
    Left
  }
}

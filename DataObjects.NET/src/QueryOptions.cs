namespace DataObjects.NET
{
  using System;

  /// <summary>
  /// Options of a query.
  /// </summary>
  [Flags]
  public enum QueryOptions
  {
    Default = 0,
    Distinct = 0x1,
    Count = 0x2,
    ReturnCount = 0x4,
    PartialLoad = 0x8,
    SkipNonExistentReferences = 0x10
  }
}

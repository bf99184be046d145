namespace DataObjects.NET
{
  /// <summary>
  /// Kind of a lock put on an instance.
  /// </summary>
  public enum LockType
  {
    Shared,
    Exclusive
  }
}

namespace DataObjects.NET
{
  /// <summary>
  /// Implemented by classes whose instances can be locked (made read-only).
  /// </summary>
  public interface ILockable
  {
    /// <summary>Locks the instance.</summary>
    /// <param name="recursive">If <see langword="true"/>, locks the contained lockable items too.</param>
    void Lock(bool recursive);
  }
}

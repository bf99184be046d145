namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown on an attempt to change a locked instance.
  /// </summary>
  [Serializable]
  public class InstanceIsLockedException : DataObjectsDotNetException
  {
    public InstanceIsLockedException(): base("Instance is locked.") {}
    public InstanceIsLockedException(string message): base(message) {}
  }
}

namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown when a stored instance was changed or removed since it was read.
  /// </summary>
  [Serializable]
  public class InstanceVersionChangedException : PersisterException
  {
    public InstanceVersionChangedException(): base("Instance version has been changed.") {}
  }
}

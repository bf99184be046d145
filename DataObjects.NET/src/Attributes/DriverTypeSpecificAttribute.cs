using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Base of the attributes whose meaning depends on the database driver.
  /// </summary>
  [Serializable]
  public abstract class DriverTypeSpecificAttribute : DataObjectAttribute
  {
  }
}

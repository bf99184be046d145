using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Marks class as Abstract - that is this class will never used directly. It will be supposed derived instead.
  /// </summary>
  [Serializable]
  [AttributeUsage(
    AttributeTargets.Class, 
    AllowMultiple = false, 
    Inherited = false)]
  public class AbstractAttribute : DataObjectAttribute
  {
  }
}

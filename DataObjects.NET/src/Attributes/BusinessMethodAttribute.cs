using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// This attribute marks a method defined in the business logic of an application.
  /// </summary>
  [Serializable]
  [AttributeUsage(
    AttributeTargets.Method,
    AllowMultiple = false,
    Inherited = true)]
  public class BusinessMethodAttribute : DataObjectAttribute
  {
  }
}

using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Allows null values of a property.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  [Serializable]
  public class NullableAttribute : DataObjectAttribute
  {
  }
}

using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Makes a property keep one value per culture of the domain.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  [Serializable]
  public class TranslatableAttribute : DataObjectAttribute
  {
  }
}

using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Makes a property load on first access, not with its instance.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  [Serializable]
  public class LoadOnDemandAttribute : DataObjectAttribute
  {
  }
}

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
    private bool value;

    /// <summary>Gets whether the property is loaded on demand.</summary>
    public bool LoadOnDemand
    {
      get { return value; }
    }

    public LoadOnDemandAttribute()
      : this(true)
    {}

    public LoadOnDemandAttribute(bool value)
    {
      this.value = value;
    }
  }
}

using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Allows or forbids null values of a property.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  [Serializable]
  public class NullableAttribute : DataObjectAttribute
  {
    private bool value;

    /// <summary>Gets whether the property is nullable.</summary>
    public bool Nullable
    {
      get { return value; }
    }

    public NullableAttribute()
      : this(true)
    {}

    public NullableAttribute(bool value)
    {
      this.value = value;
    }
  }
}

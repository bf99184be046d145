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
    private bool value;

    /// <summary>Gets whether the property is translatable.</summary>
    public bool Translatable
    {
      get { return value; }
    }

    public TranslatableAttribute()
      : this(true)
    {}

    public TranslatableAttribute(bool value)
    {
      this.value = value;
    }
  }
}

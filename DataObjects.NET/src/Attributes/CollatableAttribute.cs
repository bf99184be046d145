using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Makes a string property keep one value per culture with the culture's collation (one column per culture).
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  [Serializable]
  public class CollatableAttribute : DataObjectAttribute
  {
    private bool collatable;

    /// <summary>Gets whether the property is collatable.</summary>
    public bool Collatable
    {
      get { return collatable; }
    }

    public CollatableAttribute(bool value = true)
    {
      this.collatable = value;
    }
  }
}

using System;
using System.Security.Permissions;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines the type of a property/field.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  [Serializable]
  public class PropertyTypeAttribute : DataObjectAttribute
  {
    private Type type;

    /// <summary>
    /// Gets or sets the type of the property/field.
    /// </summary>
    /// <value>The type of the property/field.</value>
    public Type Type
    {
      get { return type; }
      set { type = value; }
    }

    /// <summary>
    /// Initializes a new instance of this class with specified property/field type.
    /// </summary>
    /// <param name="type">Type of the property/field.</param>
    public PropertyTypeAttribute(Type type)
    {
      // Null is accepted here and by the setter. No check ties the type to the decorated member.
      this.type = type;
    }
  }
}

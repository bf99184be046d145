using System;
using System.Security.Permissions;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines that a property/field must allow self referencing. 
  /// Also for a table which represents the auxiliary structure
  /// in one to many relation property must be read-only. 
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
  [Serializable]
  public class SelfReferenceAllowedAttribute : DataObjectAttribute
  {
    /// <summary>
    /// Defaults to true, so applying the attribute without an argument allows self references.
    /// </summary>
    private bool selfReferenceAllowed = true;

    /// <summary>
    /// Gets or sets a value indicating whether self referencing allowed.
    /// </summary>
    /// <value>
    /// 	<langword>True</langword> if self referencing allowed; otherwise, <langword>False</langword>.
    /// </value>
    public bool SelfReferenceAllowed
    {
      get { return selfReferenceAllowed; }
      set { selfReferenceAllowed = value; }
    }

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public SelfReferenceAllowedAttribute()
    {
    }

    /// <summary>
    /// Initializes a new instance of this class with specified value.
    /// </summary>
    /// <param name="selfReferenceAllowed"><langword>True</langword> if self referencing allowed; otherwise, <langword>False</langword>.</param>
    public SelfReferenceAllowedAttribute(bool selfReferenceAllowed)
    {
      this.selfReferenceAllowed = selfReferenceAllowed;
    }
  }
}

using System;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace DataObjects.NET.Attributes
{
  #region Attribute Alias

  /// <summary>
  /// Mapping element attribute.
  /// </summary>
  [Serializable()]
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface, AllowMultiple = true, Inherited=true)]
  public class AliasAttribute : DataObjectAttribute
	{
    #region Instance fields

    /// <summary>
    /// Alias
    /// </summary>
    private string alias;
    #endregion

    #region Public
    #region Instance properties

    /// <summary>
    /// Gets or sets the alias.
    /// </summary>
    public string Alias
    {
      get { return this.alias; }
      set { this.alias = value; }
    }
    #endregion

    #region Instance methods

    /// <summary>
    /// Validates the alias
    /// </summary>
    public bool Validate()
    {
      // Regex.IsMatch throws on null, so null must be rejected before the pattern is applied; the
      // empty case would fail the pattern anyway.
      if (alias==null || alias=="")
        return false;
      
      // Allows only ASCII letters, digits and underscore, and a leading digit passes. For example,
      // "2nd_Name" is valid while "Last-Name" and "Name 2" are not.
      Regex matcher = new Regex("^[_A-Za-z0-9]+$");
      if (!matcher.IsMatch(alias))
        return false;
      
      return true;
    }

    #endregion
    #endregion

    #region Constructors

    /// <summary>
    /// Creates instance of <see cref="AliasAttribute"/>.
    /// </summary>
    /// <param name="alias">Defines <see cref="Alias"/>.</param>
    public AliasAttribute(string alias)
		{
      this.alias = alias;
		}
    #endregion
  }

  #endregion
}

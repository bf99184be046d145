using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Auto-fixup setting modes.
  /// <p>See <see cref="AutoFixupAttribute.Action"/>.</p>
  /// </summary>
  public enum AutoFixupAction
  {
    /// <summary>
    /// Stored value is kept.
    /// </summary>
    Revert,

    /// <summary>
    /// Value is replaced with <see langword="null" />.
    /// </summary>
    Clear,

    /// <summary>
    /// Value is fixed up.
    /// </summary>
    Fixup,

    /// <summary>
    /// No fixup; the reference gets no foreign key constraint.
    /// </summary>
    None
  }

  /// <summary>
  /// Determines an action to perform with the field when its value has to be fixed up.
  /// </summary>
  /// <example>
  /// <code>
  /// [AutoFixup]
  /// public Paper Page
  /// {
  ///   get { return page; }
  ///   set { page=value; }
  /// }
  /// </code>
  /// </example>
  [Serializable]
  [AttributeUsage(
    AttributeTargets.Property | AttributeTargets.Field,
    AllowMultiple=true,
    Inherited=true)]
  public class AutoFixupAttribute : DataObjectAttribute
  {
    /// <summary>
    /// Clear is the default, so a bare [AutoFixup] replaces the value with null. The parameterless
    /// constructor leaves it unchanged.
    /// </summary>
    private AutoFixupAction action = AutoFixupAction.Clear;

    /// <summary>
    /// Gets or sets fixup action.
    /// </summary>
    public AutoFixupAction Action {
      get { return action; }
      // Settable, so a named argument such as Action=AutoFixupAction.Fixup overrides the
      // constructor value, because it is applied after construction.
      set { action = value; }
    }

    /// <summary>
    /// <see cref="AutoFixupAttribute"/> constructor
    /// </summary>
    public AutoFixupAttribute()
    {
    }

    /// <summary>
    /// <see cref="AutoFixupAttribute"/> constructor
    /// </summary>
    /// <param name="action"><see cref="Action"/> parameter value.</param>
    public AutoFixupAttribute(AutoFixupAction action)
    {
      this.action = action;
    }
  }
}

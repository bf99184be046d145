using System;
using System.ComponentModel;

namespace DataObjects.NET.Attributes
{
  #region Enum ChangesTrackingMode

  /// <summary>
  /// Changes track behavior modes
  /// </summary>
  public enum ChangesTrackingMode
  {
    /// <summary>
    /// Auto track mode
    /// </summary>
    Auto,
    /// <summary>
    /// Manual track mode
    /// </summary>
    Manual
  };
  #endregion

  #region Changes Tracking Attribute

  /// <summary>
  /// Specifies the changes tracking method of a property.
  /// </summary>
  [Serializable]
  [AttributeUsage(
    AttributeTargets.Property, 
    AllowMultiple = false, 
    Inherited = true)]
  public class ChangesTrackingAttribute : DataObjectAttribute
  {

    /// <summary>
    /// No initializer is needed here: the only constructor assigns this field, so every use of the
    /// attribute must state a mode.
    /// </summary>
    private ChangesTrackingMode changesTrackingMode;

    /// <summary>
    /// Changes tracking method.
    /// </summary>
    public ChangesTrackingMode ChangesTrackingMode
    {
      get { return changesTrackingMode; }
      // A named ChangesTrackingMode argument is applied after the constructor runs, so it wins
      // over the positional one.
      set { changesTrackingMode = value; }
    }

    /// <summary>
    /// Creates a <see cref="ChangesTrackingAttribute" /> instance with specified changes tracking method.
    /// </summary>
    /// <param name="changesTrackingMode">Changes tracking method.</param>
    public ChangesTrackingAttribute(ChangesTrackingMode changesTrackingMode)
    {
      this.changesTrackingMode = changesTrackingMode;
    }
  }

  #endregion
}

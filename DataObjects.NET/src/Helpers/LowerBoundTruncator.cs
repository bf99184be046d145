namespace DataObjects.NET.Helpers
{
  using System;
  using DataObjects.NET.Internals;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// The helper <see cref="IPropertyValueCorrector"/> implementor that allow you adjust the lowest value of a property 
  /// once it was set through its setter.
  /// </summary>
  /// <remarks>Usually this class is used to prevent setting of a property to its default value <c>0</c>.</remarks>
  [Serializable]
  public class LowerBoundTruncator : IPropertyValueCorrector, DataObjects.NET.Offline.IPropertyValueCorrector
  {
    /// <summary>
    /// A null bound is allowed; in that case no value is ever corrected.
    /// </summary>
    private readonly object lowerBound;

    /// <summary>
    /// Gets an inferior limit for corrected this property.
    /// </summary>
    public IComparable LowerBound
    {
      get { return (IComparable) lowerBound; }
    }

    #region Implementation of IPropertyValueCorrector

    /// <summary>
    /// Corrects <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in correction.</param>
    /// <param name="value">The value to correct.</param>
    /// <returns>A corrected value.</returns>
    public object CorrectValue(DataObject dataObject, string propertyName, Culture culture, object value)
    {
      return CorrectValue(value);
    }

    /// <summary>
    /// Corrects <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in correction.</param>
    /// <param name="value">The value to correct.</param>
    /// <returns>A corrected value.</returns>
    public object CorrectValue(DataObjects.NET.Offline.DataObject dataObject, string propertyName, Culture culture, object value)
    {
      return CorrectValue(value);
    }

    private object CorrectValue(object value)
    {
      // This check must come first because the later lines dereference the bound.
      if (lowerBound == null)
        return value;
      // Null is raised to the bound. For example, with a bound of 1, null becomes 1.
      if (value == null)
        return lowerBound;
      // A positive result means value is below the bound. With a bound of 1, the value 0 becomes 1
      // and 5 is kept. The bound is converted to the value's type first (an int bound on a short
      // property).
      IComparable bound = (IComparable) Utils.ConvertValueToType(lowerBound, value.GetType());
      if (bound.CompareTo(value) > 0)
        return bound;
      return value;
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="LowerBoundTruncator"/> class.
    /// </summary>
    /// <param name="lowerBound"><see cref="LowerBound">Inferior limit</see> for a correcting value.</param>
    public LowerBoundTruncator(IComparable lowerBound)
    {
      this.lowerBound = lowerBound;
    }
  }
}

namespace DataObjects.NET.Helpers
{
  using System;
  using DataObjects.NET.Internals;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// The helper <see cref="IPropertyValueValidator"/> implementor that allow you control the highest value 
  /// of a property as soon as it was set through its setter.
  /// </summary>
  [Serializable]
  public class DisallowGreaterThan : IPropertyValueValidator, DataObjects.NET.Offline.IPropertyValueValidator
  {
    /// <summary>
    /// These are stored as object, but the properties cast them back, so every value assigned here
    /// must stay IComparable.
    /// </summary>
    private object compareTo;
    private object offlineCompareTo;

    /// <summary>
    /// Gets the <see cref="IComparable"/> object the value of property should be checked against.
    /// </summary>
    public IComparable CompareTo
    {
      get { return (IComparable) compareTo; }
    }

    private IComparable OfflineCompareTo
    {
      get { return (IComparable) offlineCompareTo; }
    }

    /// <summary>
    /// Validates <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in validation.</param>
    /// <param name="value">The value to validate.</param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="value"/> is greater than <see cref="CompareTo"/>.
    /// </exception>
    public void Validate(DataObject dataObject, string propertyName, Culture culture, object value)
    {
      // Null is never compared, so it always passes. Pair this with DisallowNull to reject it.
      if (value == null) {
        return;
      }
      // A negative result means value is above the bound. With a bound of 10, the value 11 throws
      // and 10 passes. The value must be a type the bound's CompareTo accepts, which is why
      // AttachToField converts the bound to the field's type.
      if (CompareTo.CompareTo(value) < 0)
        throw new ArgumentOutOfRangeException(propertyName, value,
          string.Format("Value of property \"{0}\" can't be greater then {1} (actual value is {2}).",
            propertyName,
            compareTo, value));
    }

    /// <summary>
    /// Validates <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in validation.</param>
    /// <param name="value">The value to validate.</param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="value"/> is greater than <see cref="CompareTo"/>.
    /// </exception>
    public void Validate(DataObjects.NET.Offline.DataObject dataObject, string propertyName, Culture culture, object value)
    {
      if (value == null) {
        return;
      }
      // AttachToField must have run first; until then OfflineCompareTo is null.
      if (OfflineCompareTo.CompareTo(value) < 0)
        throw new ArgumentOutOfRangeException(propertyName, value,
          string.Format("Value of property \"{0}\" can't be greater then {1} (actual value is {2}).",
            propertyName,
            offlineCompareTo, value));
    }

    /// <summary>
    /// Attaches the validator to specified <paramref name="field"/>.
    /// </summary>
    /// <param name="field">A <see cref="Field"/> to attach this instance to.</param>
    public void AttachToField(Field field)
    {
      // Converts from the original compareTo before the next line overwrites it. If a converted
      // value is not IComparable, the cast throws.
      offlineCompareTo = (IComparable)Utils.ConvertValueToType(compareTo, field.OfflineExternalType);
      compareTo = (IComparable)Utils.ConvertValueToType(compareTo, field.ExternalType);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DisallowGreaterThan"/> class.
    /// </summary>
    /// <param name="compareTo">The <see cref="IComparable"/> object the value of property is checked against.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="compareTo"/> is <see langword="null"/>.
    /// </exception>
    public DisallowGreaterThan(IComparable compareTo)
    {
      // Validate dereferences the bound, so a null bound is rejected here.
      if (compareTo == null) {
        throw new ArgumentNullException("compareTo");
      }
      this.compareTo = compareTo;
    }
  }
}

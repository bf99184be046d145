namespace DataObjects.NET.Helpers
{
  using System;
  using DataObjects.NET.Internals;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// The helper <see cref="IPropertyValueValidator"/> implementor that disallows property values 
  /// equal to the specified value.
  /// </summary>
  /// <remarks>Usually this class is used to prevent setting of a property to its default value <c>0</c>.</remarks>
  [Serializable]
  public class DisallowEqualTo : IPropertyValueValidator, DataObjects.NET.Offline.IPropertyValueValidator
  {
    /// <summary>
    /// compareTo holds the constructor argument until AttachToField replaces it with its conversion
    /// to the field's type. offlineCompareTo stays null until then.
    /// </summary>
    private object compareTo;
    private object offlineCompareTo;

    /// <summary>
    /// Gets the object the value of property should be checked against.
    /// </summary>
    public object CompareTo
    {
      get { return compareTo; }
    }

    /// <summary>
    /// Validates <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in validation.</param>
    /// <param name="value">The value to validate.</param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="value"/> is equal to <see cref="CompareTo"/>.
    /// </exception>
    public void Validate(DataObject dataObject, string propertyName, Culture culture, object value)
    {
      // object.Equals treats two nulls as equal and otherwise needs the same boxed type. For
      // example, an int 0 never equals a long 0, so compareTo must already be converted to the
      // field's type.
      if (object.Equals(value, compareTo))
        throw new ArgumentOutOfRangeException(propertyName, value,
          string.Format("Value of property \"{0}\" can't be equal to {1}.",
            propertyName,
            compareTo == null ? "null" : compareTo.ToString()));
    }

    /// <summary>
    /// Validates <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in validation.</param>
    /// <param name="value">The value to validate.</param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="value"/> is equal to <see cref="CompareTo"/>.
    /// </exception>
    public void Validate(DataObjects.NET.Offline.DataObject dataObject, string propertyName, Culture culture, object value)
    {
      // Until AttachToField runs, offlineCompareTo is null, so this check rejects only null
      // values.
      if (object.Equals(value, offlineCompareTo))
        throw new ArgumentOutOfRangeException(propertyName, value,
          string.Format("Value of property \"{0}\" can't be equal to {1}.",
            propertyName,
            offlineCompareTo == null ? "null" : offlineCompareTo.ToString()));
    }

    /// <summary>
    /// Attaches the validator to specified <paramref name="field"/>.
    /// </summary>
    /// <param name="field">A <see cref="Field"/> to attach this instance to.</param>
    public void AttachToField(Field field)
    {
      // Converts from the original compareTo, so it must run before the next line overwrites it.
      offlineCompareTo = Utils.ConvertValueToType(compareTo, field.OfflineExternalType);
      compareTo = Utils.ConvertValueToType(compareTo, field.ExternalType);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DisallowEqualTo"/> class.
    /// </summary>
    /// <param name="compareTo">The object the value of property is checked against.</param>
    public DisallowEqualTo(object compareTo)
    {
      this.compareTo = compareTo;
    }
  }
}

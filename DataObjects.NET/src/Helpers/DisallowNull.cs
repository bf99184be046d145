namespace DataObjects.NET.Helpers
{
  using System;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// The helper <see cref="IPropertyValueValidator"/> implementor that disallow property values to be equal to <see langword="null"/>.
  /// </summary>
  [Serializable]
  public class DisallowNull : IPropertyValueValidator, DataObjects.NET.Offline.IPropertyValueValidator
  {
    /// <summary>
    /// Validates <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in validation.</param>
    /// <param name="value">The value to validate.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="value"/> is <see langword="null"/>.
    /// </exception>
    public void Validate(DataObject dataObject, string propertyName, Culture culture, object value)
    {
      Validate(propertyName, value);
    }

    /// <summary>
    /// Validates <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in validation.</param>
    /// <param name="value">The value to validate.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="value"/> is <see langword="null"/>.
    /// </exception>
    public void Validate(DataObjects.NET.Offline.DataObject dataObject, string propertyName, Culture culture, object value)
    {
      Validate(propertyName, value);
    }

    /// <summary>
    /// The online and offline paths share this rule. The data object and culture are ignored, so
    /// both reject exactly the same values.
    /// </summary>
    private void Validate(string propertyName, object value)
    {
      if (value == null) {
        // The property name is reported as the exception's parameter name.
        throw new ArgumentNullException(propertyName,
          string.Format("Value of property \"{0}\" can't be null.", propertyName));
      }
    }

    /// <summary>
    /// Attaches the validator to specified <paramref name="field"/>.
    /// </summary>
    /// <param name="field">A <see cref="Field"/> to attach this instance to.</param>
    public void AttachToField(Field field)
    {
    }
  }
}

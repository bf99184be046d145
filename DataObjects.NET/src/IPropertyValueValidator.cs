namespace DataObjects.NET
{
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// Validates a property value on each set.
  /// </summary>
  public interface IPropertyValueValidator
  {
    /// <summary>Validates <paramref name="value"/>; throws when it is not allowed.</summary>
    void Validate(DataObject dataObject, string propertyName, Culture culture, object value);
    /// <summary>Attaches the validator to the <see cref="Field"/> it validates.</summary>
    void AttachToField(Field field);
  }
}

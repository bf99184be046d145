namespace DataObjects.NET.Exceptions
{
  using System;
  using DataObjects.NET.Attributes;

  /// <summary>
  /// Thrown when an <see cref="IPropertyAccessValidator"/> refuses access to a property.
  /// </summary>
  [Serializable]
  public class AccessValidationException : DataObjectsDotNetException
  {
    [NonSerialized]
    private DataObject dataObject;
    [NonSerialized]
    private IPropertyAccessValidator validator;
    private string propertyName;

    /// <summary>Gets the instance whose property was accessed.</summary>
    public DataObject DataObject { get { return dataObject; } }
    /// <summary>Gets the validator that refused access.</summary>
    public IPropertyAccessValidator Validator { get { return validator; } }
    /// <summary>Gets the name of the property.</summary>
    public string PropertyName { get { return propertyName; } }

    public AccessValidationException(DataObject dataObject, IPropertyAccessValidator validator, string propertyName, string message, Exception innerException)
      : base(message, innerException)
    {
      this.dataObject = dataObject;
      this.validator = validator;
      this.propertyName = propertyName;
    }
  }
}

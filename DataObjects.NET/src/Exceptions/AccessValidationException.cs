namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown when an <see cref="IPropertyAccessValidator"/> refuses access to a property.
  /// </summary>
  [Serializable]
  public class AccessValidationException : DataObjectsDotNetException
  {
    public AccessValidationException(DataObject dataObject, IPropertyAccessValidator validator, string propertyName, string message, Exception innerException)
      : base(message, innerException)
    {}
  }
}

namespace DataObjects.NET
{
  using DataObjects.NET.Attributes;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// Validates access to a property.
  /// </summary>
  public interface IPropertyAccessValidator
  {
    /// <summary>Gets the access types this validator validates.</summary>
    AccessType AccessType { get; }
    /// <summary>Gets the stages at which the validation is performed.</summary>
    AccessCheckPoint AccessCheckPoints { get; }
    /// <summary>Validates <paramref name="accessType"/>; throws when access is refused.</summary>
    void Validate(DataObject dataObject, AccessType accessType, string propertyName);
    /// <summary>Attaches the validator to the <see cref="Field"/> it validates.</summary>
    void AttachToField(Field field);
  }
}

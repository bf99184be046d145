namespace DataObjects.NET.Helpers
{
  using System;
  using DataObjects.NET.Attributes;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// The helper <see cref="IPropertyAccessValidator"/> implementation used to prohibit any access to property.
  /// </summary>
  [Serializable]
  public class DisableValidator : IPropertyAccessValidator, DataObjects.NET.Offline.IPropertyAccessValidator
  {
    #region Implementation of IPropertyValidator

    /// <summary>
    /// Gets <see cref="DataObjects.NET.Attributes.AccessType"/> value defining set of access types validable by this instance.
    /// </summary>
    public AccessType AccessType
    {
      get { return accessType; }
    }

    /// <summary>
    /// Gets <see cref="DataObjects.NET.Attributes.AccessCheckPoint"/> value that defines 
    /// stage of processing when access types validation performed.
    /// </summary>
    public AccessCheckPoint AccessCheckPoints
    {
      get { return accessCheckPoints; }
    }

    /// <summary>
    /// Initializes the <see cref="IPropertyAccessValidator"/> implementor.
    /// </summary>
    /// <param name="accessType"><see cref="DataObjects.NET.Attributes.AccessType"/> value defining set of access types validable by this instance.</param>
    /// <param name="accessCheckPoints">
    /// <see cref="DataObjects.NET.Attributes.AccessCheckPoint"/> value that defines 
    /// stage of processing when access types validation performed.
    /// </param>
    public void Init(AccessType accessType, AccessCheckPoint accessCheckPoints)
    {
      // Init may run only once. A second call throws even with the same arguments, so the first
      // access type and check points stay in force.
      if (initialized) {
        throw new Exception("DisableValidator cannot be initialized twice.");
      }
      this.accessType = accessType;
      this.accessCheckPoints = accessCheckPoints;
      initialized = true;
    }

    /// <summary>
    /// Until Init runs, the validator reports ReadWrite access with no check points.
    /// </summary>
    private AccessType accessType = AccessType.ReadWrite;
    private AccessCheckPoint accessCheckPoints = AccessCheckPoint.None;
    bool initialized;

    /// <summary>
    /// Validates <paramref name="accessType"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="accessType">Access type requested by user.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <exception cref="Exception">
    /// Always.
    /// </exception>
    public void Validate(DataObject dataObject, AccessType accessType, string propertyName)
    {
      // The requested accessType is not consulted, so every call that reaches this method throws.
      throw new Exception(string.Format("Access to property \"{0}\" is prohibited.",
        propertyName));
    }

    /// <summary>
    /// Validates <paramref name="accessType"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="accessType">Access type requested by user.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <exception cref="Exception">
    /// Always.
    /// </exception>
    /// <remarks>This validator doesn't allow any <see cref="AccessType"/>, so this method <b>always</b> throws an exception.</remarks>
    public void Validate(DataObjects.NET.Offline.DataObject dataObject, AccessType accessType, string propertyName)
    {
      // Behaves the same as the online overload: the data object and the access type play no part.
      throw new Exception(string.Format("Access to property \"{0}\" is prohibited.",
        propertyName));
    }

    /// <summary>
    /// Attaches the validator to specified <paramref name="field"/>.
    /// </summary>
    /// <param name="field">A <see cref="Field"/> to attach this instance to.</param>
    public void AttachToField(Field field)
    {
    }
    #endregion
  }
}

using System;
namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines how DO.NET must treat this type.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  [Serializable]
  public class ServiceTypeAttribute : DataObjectAttribute
  {
    #region Private members

    /// <summary>
    /// Both values are set only by the constructors or the setters. The single-argument constructor
    /// uses DataServiceVisibilityLevel.Default.
    /// </summary>
    private DataServiceType serviceType;
    private DataServiceVisibilityLevel serviceVisibilityLevel;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the type of the service.
    /// </summary>
    /// <value>The type of the service.</value>
    public DataServiceType ServiceType
    {
      get { return serviceType; }
      set { serviceType = value; }
    }

    /// <summary>
    /// Gets or sets the service visibility level.
    /// </summary>
    /// <value>The service visibility level.</value>
    public DataServiceVisibilityLevel ServiceVisibilityLevel
    {
      get { return serviceVisibilityLevel; }
      set { serviceVisibilityLevel = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes the <see cref="ServiceTypeAttribute"/> object.
    /// </summary>
    /// <param name="serviceType">Type of the service.</param>
    public ServiceTypeAttribute(DataServiceType serviceType)
      : this(serviceType, DataServiceVisibilityLevel.Default)
    {}

    /// <summary>
    /// Initializes the <see cref="ServiceTypeAttribute"/> object.
    /// </summary>
    /// <param name="serviceType">Type of the service.</param>
    /// <param name="serviceVisibilityLevel">The visibility level.</param>
    public ServiceTypeAttribute(DataServiceType serviceType, DataServiceVisibilityLevel serviceVisibilityLevel)
    {
      // Both are stored as given. No combination of service type and visibility level is rejected
      // here.
      this.serviceType = serviceType;
      this.serviceVisibilityLevel = serviceVisibilityLevel;
    }

    #endregion
  }
}

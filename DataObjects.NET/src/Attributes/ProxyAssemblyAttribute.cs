namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Determines that this assembly is a proxy assembly.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Assembly)]
  [System.Serializable]
  public class ProxyAssemblyAttribute : DataObjectAttribute
  {
    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public ProxyAssemblyAttribute()
    {}
  }
}

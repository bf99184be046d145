namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Marks field/property as persistent.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
  [System.Serializable]
  public class PersistentAttribute : DataObjectAttribute {}
}

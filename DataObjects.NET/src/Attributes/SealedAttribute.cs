namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines the persistent object to be sealed.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  [System.Serializable]
  public class SealedAttribute : DataObjectAttribute {}
}

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Marks a class to be mapped to the database 
  /// using ancestor's table. 
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  [System.Serializable]
  public class ShareAncestorTableAttribute : DataObjectAttribute {}
}

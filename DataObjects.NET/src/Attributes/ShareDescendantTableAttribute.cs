namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Marks a class to be mapped to the database 
  /// using first found descendant's table. 
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  [System.Serializable]
  public class ShareDescendantTableAttribute : DataObjectAttribute {}
}

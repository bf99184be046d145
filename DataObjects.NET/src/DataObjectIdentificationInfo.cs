namespace DataObjects.NET
{
  /// <summary>
  /// Identifies a stored instance by its <see cref="Key"/>.
  /// </summary>
  public class DataObjectIdentificationInfo
  {
    private Key key;

    /// <summary>Gets the key of the instance.</summary>
    public Key Key
    {
      get { return key; }
    }

    public DataObjectIdentificationInfo(Key key, DataObject dataObject)
    {
      this.key = key;
    }
  }
}

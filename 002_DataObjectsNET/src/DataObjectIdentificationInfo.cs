namespace DataObjects.NET
{
  using System;

  /// <summary>
  /// Identifies a stored instance: its <see cref="Key"/> and, when it is loaded, the <see cref="DataObject"/>.
  /// </summary>
  public class DataObjectIdentificationInfo
  {
    private Key key;
    private DataObject dataObject;

    /// <summary>Gets the key of the instance.</summary>
    public Key Key
    {
      get { return key; }
    }

    /// <summary>Gets the instance; null when it is not loaded.</summary>
    public DataObject DataObject
    {
      get { return dataObject; }
    }

    public DataObjectIdentificationInfo(Key key, DataObject dataObject)
    {
      this.key = key;
      this.dataObject = dataObject;
    }
  }
}

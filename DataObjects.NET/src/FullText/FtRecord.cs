namespace DataObjects.NET.FullText
{
  using DataObjects.NET.Attributes;

  /// <summary>
  /// Full-text data of an instance: the instance (<see cref="FtObject"/>) and its text per culture (<see cref="FtData"/>).
  /// </summary>
  public abstract class FtRecord : DataObject
  {
    /// <summary>Gets or sets the instance the record belongs to.</summary>
    [Persistent]
    public DataObject FtObject
    {
      get { return (DataObject)GetProperty("FtObject"); }
      set { SetProperty("FtObject", value); }
    }

    /// <summary>Gets or sets the full-text data (one value per culture).</summary>
    [Persistent, Translatable]
    public string FtData
    {
      get { return (string)GetProperty("FtData"); }
      set { SetProperty("FtData", value); }
    }
  }
}

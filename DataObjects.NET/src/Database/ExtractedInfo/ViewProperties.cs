namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes an extracted view.
  /// </summary>
  public struct ViewProperties
  {
    /// <summary>The name.</summary>
    public string Name;

    /// <summary>The text that defines the view.</summary>
    public string DefinitionText;
  }
}

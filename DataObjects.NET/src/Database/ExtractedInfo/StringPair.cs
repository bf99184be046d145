namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Keeps pair of <see langword="string"/>.
  /// </summary>
  public struct StringPair
  {
    /// <summary>
    /// The first element.
    /// </summary>
    public string First;
    /// <summary>
    /// The second element.
    /// </summary>
    public string Second;

    /// <summary>
    /// Initializes a new instance of <see cref="StringPair"/>.
    /// </summary>
    /// <param name="first">The first element.</param>
    /// <param name="second">The second element.</param>
    public StringPair(string first, string second)
    {
      // Both fields are public and mutable. A default StringPair has both fields null.
      First = first;
      Second = second;
    }
  }
}

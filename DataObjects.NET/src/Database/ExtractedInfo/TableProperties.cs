using System;


namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes the table properties to set or extracted.
  /// </summary>
  public struct TableProperties
    : IComparable
  {
    /// <summary>
    /// The name.
    /// </summary>
    public string Name;
    /// <summary>
    /// The named parameters.
    /// </summary>
    public StringPair[ ] NamedParameters;

    /// <inheritdoc/>
    public int CompareTo(object obj)
    {
      if (obj is TableProperties) {
        TableProperties other = (TableProperties) obj;
        // Ordering uses Name only and ignores NamedParameters. A null Name throws.
        return Name.CompareTo(other.Name);
      }
      // Null and any non-TableProperties argument throw ArgumentException.
      throw new ArgumentException("Object is not TableProperties", "obj");
    }

    /// <summary>
    /// Initializes a new instance of <see cref="TableProperties"/>.
    /// </summary>
    /// <param name="name">The name.</param>
    public TableProperties(string name)
    {
      Name = name;
      // An empty array, not null, so the list can be iterated without a null check.
      NamedParameters = new StringPair[0];
    }
  }
}

namespace DataObjects.NET
{
  using System;
  using System.Globalization;

  /// <summary>
  /// A culture of the domain: translatable properties keep one value per culture.
  /// </summary>
  [Serializable]
  public class Culture
  {
    private string name;
    private CultureInfo info;
    internal bool isDefault;
    internal int index = -1;

    /// <summary>Gets the name of the culture (used in schema object names).</summary>
    public string Name { get { return name; } }
    /// <summary>Gets the <see cref="CultureInfo"/> of the culture.</summary>
    public CultureInfo Info { get { return info; } }
    /// <summary>Gets whether this is the default culture of its collection (the first one added).</summary>
    public bool Default { get { return isDefault; } }
    /// <summary>Gets the position of the culture in its collection; -1 before it is added.</summary>
    public int Index { get { return index; } }
    /// <summary>Gets the collation of character columns of this culture.</summary>
    public SqlCollation SqlCollation { get { return SqlCollation.Neutral; } }

    public Culture(string name, string title, CultureInfo info)
    {
      this.name = name;
      this.info = info;
    }
  }
}

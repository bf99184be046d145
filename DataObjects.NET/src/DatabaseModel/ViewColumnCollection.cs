using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// The columns of a <see cref="View"/>.
  /// </summary>
  [Serializable]
  public sealed class ViewColumnCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the column at the specified index.
    /// </summary>
    public ViewColumn this[int index] {
      get { return (ViewColumn) List[index]; }
    }

    /// <summary>
    /// Gets the column with the specified name, or null. A name that no column has exactly finds the
    /// column named so in another case: the system columns are looked up as "ID" and "TypeID", which
    /// the naming mode may have made upper or lower case.
    /// </summary>
    public ViewColumn this[string name] {
      get {
        foreach (ViewColumn column in InnerList)
          if (column.Name==name)
            return column;
        foreach (ViewColumn column in InnerList)
          if (string.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase))
            return column;
        return null;
      }
    }

    /// <summary>
    /// Adds a column.
    /// </summary>
    public int Add(ViewColumn column)
    {
      return List.Add(column);
    }
  }
}

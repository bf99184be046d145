using System;
using System.IO;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A list of <see cref="Column"/>s: the columns of a table, an index or a constraint.
  /// </summary>
  [Serializable]
  public class ColumnCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the column at the specified index.
    /// </summary>
    public Column this[int index] {
      get { return (Column) List[index]; }
    }

    /// <summary>
    /// Gets the column with the specified name, or null. A name that no column has exactly finds the
    /// column named so in another case: the system columns are looked up as "ID" and "TypeID", which
    /// the naming mode may have made upper or lower case.
    /// </summary>
    public Column this[string name] {
      get {
        foreach (Column column in InnerList)
          if (column.Name==name)
            return column;
        foreach (Column column in InnerList)
          if (string.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase))
            return column;
        return null;
      }
    }

    /// <summary>
    /// Adds a column.
    /// </summary>
    public int Add(Column column)
    {
      return List.Add(column);
    }

    /// <summary>
    /// Tells whether the collection holds the column.
    /// </summary>
    public bool Contains(Column column)
    {
      return List.Contains(column);
    }
  }
}

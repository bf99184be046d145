using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// The tables of a <see cref="Schema"/>.
  /// </summary>
  [Serializable]
  public sealed class TableCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the table at the specified index.
    /// </summary>
    public Table this[int index] {
      get { return (Table) List[index]; }
    }

    /// <summary>
    /// Gets the table with the specified name, or null.
    /// </summary>
    public Table this[string name] {
      get {
        foreach (Table table in InnerList)
          if (table.Name==name)
            return table;
        return null;
      }
    }

    /// <summary>
    /// Adds a table.
    /// </summary>
    public int Add(Table table)
    {
      return List.Add(table);
    }

    /// <summary>
    /// Removes a table.
    /// </summary>
    public void Remove(Table table)
    {
      List.Remove(table);
    }

    /// <summary>
    /// Tells whether the collection holds the table.
    /// </summary>
    public bool Contains(Table table)
    {
      return List.Contains(table);
    }
  }
}

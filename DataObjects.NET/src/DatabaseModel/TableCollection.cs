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
  }
}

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
    /// Gets the column with the specified name, or null.
    /// </summary>
    public ViewColumn this[string name] {
      get {
        foreach (ViewColumn column in InnerList)
          if (column.Name==name)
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

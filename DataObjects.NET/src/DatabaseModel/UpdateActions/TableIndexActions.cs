using System;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Creates an index (a primary index becomes the primary key).
  /// </summary>
  [Serializable]
  public sealed class TableAddIndexAction : TableAction
  {
    private Index index;

    /// <summary>
    /// Gets the index.
    /// </summary>
    public Index Index {
      get { return index; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableAddIndexAction"/> class.
    /// </summary>
    public TableAddIndexAction(Table table, Index index)
      : base(table)
    {
      this.index = index;
    }
  }

  /// <summary>
  /// Drops an index.
  /// </summary>
  [Serializable]
  public sealed class TableDeleteIndexAction : TableAction
  {
    private Index index;

    /// <summary>
    /// Gets the index.
    /// </summary>
    public Index Index {
      get { return index; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableDeleteIndexAction"/> class.
    /// </summary>
    public TableDeleteIndexAction(Table table, Index index)
      : base(table)
    {
      this.index = index;
    }
  }
}

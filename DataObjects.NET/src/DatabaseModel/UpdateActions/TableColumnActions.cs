using System;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Adds a column to a table.
  /// </summary>
  [Serializable]
  public sealed class TableAddColumnAction : TableAction
  {
    private Column column;

    /// <summary>
    /// Gets the column.
    /// </summary>
    public Column Column {
      get { return column; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableAddColumnAction"/> class.
    /// </summary>
    public TableAddColumnAction(Table table, Column column)
      : base(table)
    {
      this.column = column;
    }
  }

  /// <summary>
  /// Drops a column of a table.
  /// </summary>
  [Serializable]
  public sealed class TableDeleteColumnAction : TableAction
  {
    private Column column;

    /// <summary>
    /// Gets the column.
    /// </summary>
    public Column Column {
      get { return column; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableDeleteColumnAction"/> class.
    /// </summary>
    public TableDeleteColumnAction(Table table, Column column)
      : base(table)
    {
      this.column = column;
    }
  }
}

using System;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Inserts the null row (ID 0) into a table.
  /// </summary>
  [Serializable]
  public sealed class TableAddNullRowAction : UpdateAction
  {
    private Table table;

    /// <summary>
    /// Gets the table.
    /// </summary>
    public Table Table {
      get { return table; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableAddNullRowAction"/> class.
    /// </summary>
    public TableAddNullRowAction(Table table)
    {
      this.table = table;
    }
  }

  /// <summary>
  /// Deletes the null row (ID 0) of a table.
  /// </summary>
  [Serializable]
  public sealed class TableDeleteNullRowAction : UpdateAction
  {
    private Table table;

    /// <summary>
    /// Gets the table.
    /// </summary>
    public Table Table {
      get { return table; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableDeleteNullRowAction"/> class.
    /// </summary>
    public TableDeleteNullRowAction(Table table)
    {
      this.table = table;
    }
  }
}

using System;
using System.Collections;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Creates a table.
  /// </summary>
  [Serializable]
  public sealed class DatabaseAddTableAction : TableAction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseAddTableAction"/> class.
    /// </summary>
    public DatabaseAddTableAction(Table table)
      : base(table)
    {
    }
  }

  /// <summary>
  /// Makes a type table hold one row per object of its types.
  /// </summary>
  [Serializable]
  public sealed class DatabaseFixupTableContentAction : TableAction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseFixupTableContentAction"/> class.
    /// </summary>
    public DatabaseFixupTableContentAction(Table table)
      : base(table)
    {
    }
  }

  /// <summary>
  /// Recreates a table in a new form, keeping the data of the preserved columns.
  /// </summary>
  [Serializable]
  public sealed class DatabaseChangeTableAction : UpdateAction
  {
    private Table oldTable;
    private Table newTable;
    private IDictionary preservedColumns;

    /// <summary>
    /// Gets the table as it is in the database.
    /// </summary>
    public Table OldTable {
      get { return oldTable; }
    }

    /// <summary>
    /// Gets the table as the model wants it.
    /// </summary>
    public Table NewTable {
      get { return newTable; }
    }

    /// <summary>
    /// Gets the columns whose data is kept: new column to old column.
    /// </summary>
    public IDictionary PreservedColumns {
      get { return preservedColumns; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseChangeTableAction"/> class.
    /// </summary>
    public DatabaseChangeTableAction(Table oldTable, Table newTable, IDictionary preservedColumns)
    {
      this.oldTable = oldTable;
      this.newTable = newTable;
      this.preservedColumns = preservedColumns;
    }
  }

  /// <summary>
  /// Drops a table.
  /// </summary>
  [Serializable]
  public sealed class DatabaseDeleteTableAction : TableAction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseDeleteTableAction"/> class.
    /// </summary>
    public DatabaseDeleteTableAction(Table table)
      : base(table)
    {
    }
  }

  /// <summary>
  /// Moves a table out of the way instead of dropping it.
  /// </summary>
  [Serializable]
  public sealed class DatabaseRecycleTableAction : TableAction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseRecycleTableAction"/> class.
    /// </summary>
    public DatabaseRecycleTableAction(Table table)
      : base(table)
    {
    }
  }
}

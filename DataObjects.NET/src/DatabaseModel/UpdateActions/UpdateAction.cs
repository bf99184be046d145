using System;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Base of the actions that change a database schema; an <see cref="DataObjects.NET.Database.UpdateActionTranslator"/>
  /// turns each into SQL statements.
  /// </summary>
  [Serializable]
  public abstract class UpdateAction
  {
  }

  /// <summary>
  /// Base of the actions on one table.
  /// </summary>
  [Serializable]
  public abstract class TableAction : UpdateAction
  {
    private Table table;

    /// <summary>
    /// Gets the table.
    /// </summary>
    public Table Table {
      get { return table; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableAction"/> class.
    /// </summary>
    protected TableAction(Table table)
    {
      this.table = table;
    }
  }
}

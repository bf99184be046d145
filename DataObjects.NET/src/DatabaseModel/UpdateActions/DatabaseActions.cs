using System;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Clears the fast-load data of the objects stored in changed tables.
  /// </summary>
  [Serializable]
  public sealed class FlashFastLoadDataAction : UpdateAction
  {
    private Table[] changedTables;

    /// <summary>
    /// Gets the tables whose rows changed.
    /// </summary>
    public Table[] ChangedTables {
      get { return changedTables; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlashFastLoadDataAction"/> class.
    /// </summary>
    public FlashFastLoadDataAction(Table[] changedTables)
    {
      this.changedTables = changedTables;
    }
  }

  /// <summary>
  /// Updates the database properties.
  /// </summary>
  [Serializable]
  public sealed class DatabaseUpdatePropertiesAction : UpdateAction
  {
  }

  /// <summary>
  /// Enables full-text search in the database.
  /// </summary>
  [Serializable]
  public sealed class DatabaseFullTextEnableAction : UpdateAction
  {
  }
}

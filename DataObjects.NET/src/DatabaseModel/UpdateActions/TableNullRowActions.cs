using System;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Inserts the null row (ID 0) into a table.
  /// </summary>
  [Serializable]
  public sealed class TableAddNullRowAction : TableAction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TableAddNullRowAction"/> class.
    /// </summary>
    public TableAddNullRowAction(Table table)
      : base(table)
    {
    }
  }

  /// <summary>
  /// Deletes the null row (ID 0) of a table.
  /// </summary>
  [Serializable]
  public sealed class TableDeleteNullRowAction : TableAction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TableDeleteNullRowAction"/> class.
    /// </summary>
    public TableDeleteNullRowAction(Table table)
      : base(table)
    {
    }
  }
}

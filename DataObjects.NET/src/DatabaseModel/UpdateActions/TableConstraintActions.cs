using System;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Adds a constraint to a table.
  /// </summary>
  [Serializable]
  public sealed class TableAddConstraintAction : TableAction
  {
    private Constraint constraint;

    /// <summary>
    /// Gets the constraint.
    /// </summary>
    public Constraint Constraint {
      get { return constraint; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableAddConstraintAction"/> class.
    /// </summary>
    public TableAddConstraintAction(Table table, Constraint constraint)
      : base(table)
    {
      this.constraint = constraint;
    }
  }

  /// <summary>
  /// Drops a constraint of a table.
  /// </summary>
  [Serializable]
  public sealed class TableDeleteConstraintAction : TableAction
  {
    private Constraint constraint;

    /// <summary>
    /// Gets the constraint.
    /// </summary>
    public Constraint Constraint {
      get { return constraint; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableDeleteConstraintAction"/> class.
    /// </summary>
    public TableDeleteConstraintAction(Table table, Constraint constraint)
      : base(table)
    {
      this.constraint = constraint;
    }
  }
}

using System;
using System.IO;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A constraint of a <see cref="Table"/> over some of its columns.
  /// </summary>
  [Serializable]
  public abstract class Constraint : Node
  {
    private Table table;
    private IndexColumnCollection columns = new IndexColumnCollection();

    /// <summary>
    /// Gets the table the constraint belongs to.
    /// </summary>
    public Table Table {
      get { return table; }
    }

    /// <summary>
    /// Gets the constrained columns, in order.
    /// </summary>
    public IndexColumnCollection Columns {
      get { return columns; }
    }

    /// <summary>
    /// Gets the quoted name of the constraint.
    /// </summary>
    public override string QuotedName {
      get { return table.Schema.Utils.QuoteIdentifier(Name); }
    }

    /// <summary>
    /// Gets the quoted name qualified by the schema name; a schema without a name adds nothing.
    /// </summary>
    public override string FullQuotedName {
      get { return table.Schema.QuoteObjectName(Name); }
    }

    /// <summary>
    /// Locks the constraint and its column list.
    /// </summary>
    public override void Lock(bool recursive)
    {
      base.Lock(recursive);
      columns.Lock(false);
    }

    /// <summary>
    /// Dumps the column names.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "Columns:");
      columns.Dump(output, indent + " ");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Constraint"/> class and adds it to the table.
    /// </summary>
    /// <param name="name">Name of the constraint.</param>
    /// <param name="table">Table the constraint belongs to.</param>
    protected Constraint(string name, Table table)
      : base(name)
    {
      this.table = table;
      table.Constraints.Add(this);
    }
  }

  /// <summary>
  /// The primary key of a table, made from its primary <see cref="Index"/>.
  /// </summary>
  [Serializable]
  public sealed class PrimaryKeyConstraint : Constraint
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PrimaryKeyConstraint"/> class with the name,
    /// table and columns of <paramref name="primaryIndex"/>, and adds it to the table.
    /// </summary>
    /// <param name="primaryIndex">The primary index.</param>
    public PrimaryKeyConstraint(Index primaryIndex)
      : base(primaryIndex.Name, primaryIndex.Table)
    {
      foreach (Column column in primaryIndex.Columns)
        Columns.Add(column);
    }
  }

  /// <summary>
  /// A foreign key: its columns refer to the columns of a <see cref="DatabaseModel.PrimaryKeyConstraint"/>.
  /// </summary>
  [Serializable]
  public sealed class ForeignKeyConstraint : Constraint
  {
    private PrimaryKeyConstraint primaryKeyConstraint;
    private bool onDeleteCascade;
    private bool onUpdateCascade;

    /// <summary>
    /// Gets or sets the referenced primary key.
    /// </summary>
    public PrimaryKeyConstraint PrimaryKeyConstraint {
      get { return primaryKeyConstraint; }
      set { primaryKeyConstraint = value; }
    }

    /// <summary>
    /// Gets or sets whether deleting the referenced row deletes this one.
    /// </summary>
    public bool OnDeleteCascade {
      get { return onDeleteCascade; }
      set { onDeleteCascade = value; }
    }

    /// <summary>
    /// Gets or sets whether updating the referenced key updates this one.
    /// </summary>
    public bool OnUpdateCascade {
      get { return onUpdateCascade; }
      set { onUpdateCascade = value; }
    }

    /// <summary>
    /// Dumps the referenced table, the cascade flags and the column names.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "References: " + (primaryKeyConstraint==null ? "" : primaryKeyConstraint.Table.Name) +
        ", OnDeleteCascade: " + onDeleteCascade + ", OnUpdateCascade: " + onUpdateCascade);
      base.DumpMembers(output, indent);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ForeignKeyConstraint"/> class and adds it to the table.
    /// </summary>
    /// <param name="name">Name of the constraint.</param>
    /// <param name="table">Table the constraint belongs to.</param>
    public ForeignKeyConstraint(string name, Table table)
      : base(name, table)
    {
    }
  }
}

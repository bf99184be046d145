using System;
using System.IO;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A database index of a <see cref="Table"/> (not the object-model index).
  /// </summary>
  [Serializable]
  public sealed class Index : Node
  {
    private Table table;
    private bool primary;
    private bool unique;
    private bool fullText;
    private bool fullTextBase;
    private bool clustered;
    private double fillFactor;
    private IndexColumnCollection columns = new IndexColumnCollection();

    /// <summary>
    /// Gets the table the index belongs to.
    /// </summary>
    public Table Table {
      get { return table; }
    }

    /// <summary>
    /// Gets or sets whether this is the primary index.
    /// </summary>
    public bool Primary {
      get { return primary; }
      set { primary = value; }
    }

    /// <summary>
    /// Gets or sets whether the index is unique.
    /// </summary>
    public bool Unique {
      get { return unique; }
      set { unique = value; }
    }

    /// <summary>
    /// Gets or sets whether this is the full-text index.
    /// </summary>
    public bool FullText {
      get { return fullText; }
      set { fullText = value; }
    }

    /// <summary>
    /// Gets or sets whether this is the key index the full-text index needs.
    /// </summary>
    public bool FullTextBase {
      get { return fullTextBase; }
      set { fullTextBase = value; }
    }

    /// <summary>
    /// Gets or sets whether the index is clustered.
    /// </summary>
    public bool Clustered {
      get { return clustered; }
      set { clustered = value; }
    }

    /// <summary>
    /// Gets or sets the fill factor (0 means the server default).
    /// </summary>
    public double FillFactor {
      get { return fillFactor; }
      set { fillFactor = value; }
    }

    /// <summary>
    /// Gets the indexed columns, in order.
    /// </summary>
    public IndexColumnCollection Columns {
      get { return columns; }
    }

    /// <summary>
    /// Gets the quoted name of the index.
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
    /// Locks the index and its column list.
    /// </summary>
    public override void Lock(bool recursive)
    {
      base.Lock(recursive);
      columns.Lock(false);
    }

    /// <summary>
    /// Dumps the index flags and column names.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "Primary: " + primary + ", Unique: " + unique + ", FullText: " + fullText +
        ", FullTextBase: " + fullTextBase + ", Clustered: " + clustered + ", FillFactor: " + fillFactor);
      output.WriteLine(indent + "Columns:");
      columns.Dump(output, indent + " ");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Index"/> class and adds it to the table.
    /// </summary>
    /// <param name="name">Name of the index.</param>
    /// <param name="table">Table the index belongs to.</param>
    public Index(string name, Table table)
      : base(name)
    {
      this.table = table;
      table.Indexes.Add(this);
    }
  }
}

using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A partition of a partitioned <see cref="Table"/>.
  /// </summary>
  [Serializable]
  public sealed class Partition : Node
  {
    private Table table;
    private string differentialName;

    /// <summary>
    /// Gets the table the partition belongs to.
    /// </summary>
    public Table Table {
      get { return table; }
    }

    /// <summary>
    /// Gets the part of the name that tells this partition from the table's others.
    /// </summary>
    public string DifferentialName {
      get { return differentialName; }
    }

    /// <summary>
    /// Gets the quoted name of the partition.
    /// </summary>
    public override string QuotedName {
      get { return table.Schema.Utils.QuoteIdentifier(Name); }
    }

    /// <summary>
    /// Gets the quoted name qualified by the table name.
    /// </summary>
    public override string FullQuotedName {
      get { return table.Schema.Utils.QuoteIdentifier(table.Name, Name); }
    }
  }
}

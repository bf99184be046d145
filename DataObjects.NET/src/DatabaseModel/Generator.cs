using System;
using System.IO;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A generator (sequence) of unique values in a <see cref="Schema"/>.
  /// </summary>
  [Serializable]
  public sealed class Generator : Node
  {
    private Schema schema;
    private SqlType sqlType;

    /// <summary>
    /// Gets the schema the generator belongs to.
    /// </summary>
    public Schema Schema {
      get { return schema; }
    }

    /// <summary>
    /// Gets or sets the SQL type of the generated values.
    /// </summary>
    public SqlType SqlType {
      get { return sqlType; }
      set { sqlType = value; }
    }

    /// <summary>
    /// Gets the quoted name of the generator.
    /// </summary>
    public override string QuotedName {
      get { return schema.Utils.QuoteIdentifier(Name); }
    }

    /// <summary>
    /// Gets the quoted name qualified by the schema name; a schema without a name adds nothing.
    /// </summary>
    public override string FullQuotedName {
      get { return schema.QuoteObjectName(Name); }
    }

    /// <summary>
    /// Dumps the SQL type.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "SqlType: " + sqlType);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Generator"/> class and adds it to the schema
    /// (when <paramref name="schema"/> is not null).
    /// </summary>
    /// <param name="name">Name of the generator.</param>
    /// <param name="schema">Schema the generator belongs to.</param>
    public Generator(string name, Schema schema)
      : base(name)
    {
      this.schema = schema;
      if (schema!=null)
        schema.Generators.Add(this);
    }
  }
}

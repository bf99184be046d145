using System;
using System.IO;
using DataObjects.NET.Attributes;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A database table: columns, indexes and constraints.
  /// </summary>
  [Serializable]
  public sealed class Table : Node, ISchemaNode
  {
    private Schema schema;
    private Culture culture;
    private ObjectModel.Type relatedType;
    private ObjectModel.Field relatedField;
    private bool isSystemTable;
    private bool hasNullRow;
    private bool emulatedPartitioned;
    private bool nativePartitioned;
    private ColumnCollection columns = new ColumnCollection();
    private IndexCollection indexes = new IndexCollection();
    private ConstraintCollection constraints = new ConstraintCollection();

    /// <summary>
    /// Gets or sets the schema; setting it adds the table to <see cref="DatabaseModel.Schema.Tables"/>.
    /// </summary>
    public Schema Schema {
      get { return schema; }
      set {
        schema = value;
        value.Tables.Add(this);
      }
    }

    /// <summary>
    /// Gets or sets the culture of a per-culture table (null for others).
    /// </summary>
    public Culture Culture {
      get { return culture; }
      set { culture = value; }
    }

    /// <summary>
    /// Gets the culture name, or "" when the table has no culture.
    /// </summary>
    public string CultureSuffix {
      get { return culture==null ? "" : culture.Name; }
    }

    /// <summary>
    /// Gets or sets the type stored in the table.
    /// </summary>
    public ObjectModel.Type RelatedType {
      get { return relatedType; }
      set { relatedType = value; }
    }

    /// <summary>
    /// Gets or sets the field stored in the table (e.g. a collection field).
    /// </summary>
    public ObjectModel.Field RelatedField {
      get { return relatedField; }
      set { relatedField = value; }
    }

    /// <summary>
    /// Gets or sets whether this is a system table.
    /// </summary>
    public bool IsSystemTable {
      get { return isSystemTable; }
      set { isSystemTable = value; }
    }

    /// <summary>
    /// Gets or sets whether the table holds a null row (ID 0).
    /// </summary>
    public bool HasNullRow {
      get { return hasNullRow; }
      set { hasNullRow = value; }
    }

    /// <summary>
    /// Gets whether the table is partitioned by emulation.
    /// </summary>
    public bool EmulatedPartitioned {
      get { return emulatedPartitioned; }
    }

    /// <summary>
    /// Gets whether the table is partitioned natively.
    /// </summary>
    public bool NativePartitioned {
      get { return nativePartitioned; }
    }

    /// <summary>
    /// Gets the length of the longest partition differential name: 0, as no partitions are built.
    /// </summary>
    public int PartitionDiffNameMaxLength {
      get { return 0; }
    }

    /// <summary>
    /// Gets the columns.
    /// </summary>
    public ColumnCollection Columns {
      get { return columns; }
    }

    /// <summary>
    /// Gets the indexes.
    /// </summary>
    public IndexCollection Indexes {
      get { return indexes; }
    }

    /// <summary>
    /// Gets the constraints.
    /// </summary>
    public ConstraintCollection Constraints {
      get { return constraints; }
    }

    /// <summary>
    /// Marks the table partitioned when its type carries a <see cref="PartitionedAttribute"/>:
    /// by emulation or natively, as the domain's database options enable.
    /// </summary>
    public void ExtractTablePartitioningInfo()
    {
      if (relatedType==null || !Attribute.IsDefined(relatedType.SourceType, typeof(PartitionedAttribute), false))
        return;
      DomainDatabaseOptions options = schema.Catalog.Domain.Configuration.DatabaseOptions;
      emulatedPartitioned = (options & DomainDatabaseOptions.EnableEmulatedPartitioning)!=0;
      nativePartitioned = !emulatedPartitioned && (options & DomainDatabaseOptions.EnableNativePartitioning)!=0;
    }

    /// <summary>
    /// Gets the quoted name of the table.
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
    /// Locks the table and its columns, indexes and constraints.
    /// </summary>
    public override void Lock(bool recursive)
    {
      base.Lock(recursive);
      columns.Lock(recursive);
      indexes.Lock(recursive);
      constraints.Lock(recursive);
    }

    /// <summary>
    /// Dumps the table properties, columns, indexes and constraints.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "RelatedType: " + (relatedType==null ? "" : relatedType.Name) +
        ", RelatedField: " + (relatedField==null ? "" : relatedField.Name) + ", Culture: " + CultureSuffix);
      output.WriteLine(indent + "IsSystemTable: " + isSystemTable + ", HasNullRow: " + hasNullRow +
        ", EmulatedPartitioned: " + emulatedPartitioned + ", NativePartitioned: " + nativePartitioned);
      output.WriteLine(indent + "Columns:");
      columns.Dump(output, indent + " ");
      output.WriteLine(indent + "Indexes:");
      indexes.Dump(output, indent + " ");
      output.WriteLine(indent + "Constraints:");
      constraints.Dump(output, indent + " ");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Table"/> class.
    /// </summary>
    public Table()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Table"/> class and adds it to the schema.
    /// </summary>
    /// <param name="name">Name of the table.</param>
    /// <param name="schema">Schema the table belongs to.</param>
    public Table(string name, Schema schema)
      : base(name)
    {
      Schema = schema;
    }
  }
}

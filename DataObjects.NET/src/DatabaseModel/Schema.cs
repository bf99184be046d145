using System;
using System.IO;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A database schema: tables, views and generators of a <see cref="Catalog"/>.
  /// </summary>
  [Serializable]
  public sealed class Schema : Node
  {
    private Catalog catalog;
    private Culture culture;
    private TableCollection tables = new TableCollection();
    private ViewCollection views = new ViewCollection();
    private GeneratorCollection generators = new GeneratorCollection();
    private SchemaVersionInfo versionInfo = new SchemaVersionInfo();
    private Table sysInfoTable;
    private Table sysTypesTable;
    private Table sysObjectDefsTable;

    /// <summary>
    /// Gets the catalog the schema belongs to.
    /// </summary>
    public Catalog Catalog {
      get { return catalog; }
    }

    /// <summary>
    /// Gets or sets the default culture of the schema.
    /// </summary>
    public Culture Culture {
      get { return culture; }
      set { culture = value; }
    }

    /// <summary>
    /// Gets the tables of the schema.
    /// </summary>
    public TableCollection Tables {
      get { return tables; }
    }

    /// <summary>
    /// Gets the views of the schema.
    /// </summary>
    public ViewCollection Views {
      get { return views; }
    }

    /// <summary>
    /// Gets the generators of the schema.
    /// </summary>
    public GeneratorCollection Generators {
      get { return generators; }
    }

    /// <summary>
    /// Gets the version info: the assemblies that declare the persistent types.
    /// </summary>
    public SchemaVersionInfo VersionInfo {
      get { return versionInfo; }
    }

    /// <summary>
    /// Gets or sets the table of domain options.
    /// </summary>
    public Table SysInfoTable {
      get { return sysInfoTable; }
      set { sysInfoTable = value; }
    }

    /// <summary>
    /// Gets or sets the table that maps type IDs to type names.
    /// </summary>
    public Table SysTypesTable {
      get { return sysTypesTable; }
      set { sysTypesTable = value; }
    }

    /// <summary>
    /// Gets or sets the table of object definitions.
    /// </summary>
    public Table SysObjectDefsTable {
      get { return sysObjectDefsTable; }
      set { sysObjectDefsTable = value; }
    }

    internal Database.Utils Utils {
      get { return catalog.Domain.Utils; }
    }

    /// <summary>
    /// Quotes the name of an object of the schema, qualified by the schema name; a schema without
    /// a name adds nothing.
    /// </summary>
    internal string QuoteObjectName(string name)
    {
      if (Name==null || Name=="")
        return Utils.QuoteIdentifier(name);
      return Utils.QuoteIdentifier(Name, name);
    }

    /// <summary>
    /// Gets the quoted name of the schema.
    /// </summary>
    public override string QuotedName {
      get { return Utils.QuoteIdentifier(Name); }
    }

    /// <summary>
    /// Gets the quoted name qualified by the catalog name.
    /// </summary>
    public override string FullQuotedName {
      get { return Utils.QuoteIdentifier(catalog.Name, Name); }
    }

    /// <summary>
    /// Locks the schema and its tables, views and generators.
    /// </summary>
    public override void Lock(bool recursive)
    {
      base.Lock(recursive);
      tables.Lock(recursive);
      views.Lock(recursive);
      generators.Lock(recursive);
    }

    /// <summary>
    /// Dumps the system table names, tables, views, generators and assemblies.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "SysInfoTable: " + (sysInfoTable==null ? "" : sysInfoTable.Name));
      output.WriteLine(indent + "SysTypesTable: " + (sysTypesTable==null ? "" : sysTypesTable.Name));
      output.WriteLine(indent + "SysObjectDefsTable: " + (sysObjectDefsTable==null ? "" : sysObjectDefsTable.Name));
      output.WriteLine(indent + "Tables:");
      tables.Dump(output, indent + " ");
      output.WriteLine(indent + "Views:");
      views.Dump(output, indent + " ");
      output.WriteLine(indent + "Generators:");
      generators.Dump(output, indent + " ");
      output.WriteLine(indent + "Assemblies:");
      versionInfo.Assemblies.Dump(output, indent + " ");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Schema"/> class and adds it to
    /// <paramref name="catalog"/>.Schemas.
    /// </summary>
    /// <param name="catalog">Catalog the schema belongs to.</param>
    /// <param name="name">Name of the schema.</param>
    public Schema(Catalog catalog, string name)
      : base(name)
    {
      this.catalog = catalog;
      catalog.Schemas.Add(this);
    }
  }
}

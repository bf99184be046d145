using System;
using System.IO;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A database view: columns over table columns, or one layer per source table.
  /// </summary>
  [Serializable]
  public sealed class View : Node, ISchemaNode
  {
    private Schema schema;
    private Culture culture;
    private ObjectModel.Type relatedType;
    private ObjectModel.Field relatedField;
    private ViewColumnCollection columns = new ViewColumnCollection();
    private ViewLayerCollection layers = new ViewLayerCollection();

    /// <summary>
    /// Gets or sets the schema; setting it adds the view to <see cref="DatabaseModel.Schema.Views"/>.
    /// </summary>
    public Schema Schema {
      get { return schema; }
      set {
        schema = value;
        value.Views.Add(this);
      }
    }

    /// <summary>
    /// Gets the catalog (the database) the view belongs to.
    /// </summary>
    public Catalog Database {
      get { return schema.Catalog; }
    }

    /// <summary>
    /// Gets or sets the culture of a per-culture view (null for others).
    /// </summary>
    public Culture Culture {
      get { return culture; }
      set { culture = value; }
    }

    /// <summary>
    /// Gets the culture name, or "" when the view has no culture.
    /// </summary>
    public string CultureSuffix {
      get { return culture==null ? "" : culture.Name; }
    }

    /// <summary>
    /// Gets or sets the type the view shows.
    /// </summary>
    public ObjectModel.Type RelatedType {
      get { return relatedType; }
      set { relatedType = value; }
    }

    /// <summary>
    /// Gets or sets the field the view shows (e.g. a collection field).
    /// </summary>
    public ObjectModel.Field RelatedField {
      get { return relatedField; }
      set { relatedField = value; }
    }

    /// <summary>
    /// Gets the columns.
    /// </summary>
    public ViewColumnCollection Columns {
      get { return columns; }
    }

    /// <summary>
    /// Gets the layers (one per source table of a union view).
    /// </summary>
    public ViewLayerCollection Layers {
      get { return layers; }
    }

    /// <summary>
    /// Gets whether the view is built from layers.
    /// </summary>
    public bool IsLayered {
      get { return layers.Count!=0; }
    }

    /// <summary>
    /// Gets the quoted name of the view.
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
    /// Locks the view, its columns and layers.
    /// </summary>
    public override void Lock(bool recursive)
    {
      base.Lock(recursive);
      columns.Lock(recursive);
      layers.Lock(recursive);
    }

    /// <summary>
    /// Dumps the view properties, columns and layers.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "RelatedType: " + (relatedType==null ? "" : relatedType.Name) +
        ", RelatedField: " + (relatedField==null ? "" : relatedField.Name) + ", Culture: " + CultureSuffix);
      output.WriteLine(indent + "Columns:");
      columns.Dump(output, indent + " ");
      if (IsLayered) {
        output.WriteLine(indent + "Layers:");
        layers.Dump(output, indent + " ");
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="View"/> class.
    /// </summary>
    public View()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="View"/> class and adds it to the schema.
    /// </summary>
    /// <param name="name">Name of the view.</param>
    /// <param name="schema">Schema the view belongs to.</param>
    public View(string name, Schema schema)
      : base(name)
    {
      Schema = schema;
    }
  }
}

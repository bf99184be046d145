using System;
using System.IO;
using DataObjects.NET.ObjectModel;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A column of a <see cref="Table"/>.
  /// </summary>
  [Serializable]
  public sealed class Column : Node, IColumn, ICloneable
  {
    private Table table;
    private SqlType sqlType;
    private int size;
    private int fractionalSize;
    private SqlCollation sqlCollation;
    private bool nullable;
    private bool autoIncrement;
    private object lastGeneratedValue;
    private ColumnContentDescription contentDescription;
    private FieldColumnSet relatedColumnSet;

    /// <summary>
    /// Gets or sets the table; setting it adds the column to that table's <see cref="DatabaseModel.Table.Columns"/>.
    /// </summary>
    public Table Table {
      get { return table; }
      set {
        table = value;
        if (value!=null)
          value.Columns.Add(this);
      }
    }

    /// <summary>
    /// Gets or sets the SQL type.
    /// </summary>
    public SqlType SqlType {
      get { return sqlType; }
      set { sqlType = value; }
    }

    /// <summary>
    /// Gets or sets the size (length or precision; 0 when the type has none).
    /// </summary>
    public int Size {
      get { return size; }
      set { size = value; }
    }

    /// <summary>
    /// Gets or sets the fractional size (scale).
    /// </summary>
    public int FractionalSize {
      get { return fractionalSize; }
      set { fractionalSize = value; }
    }

    /// <summary>
    /// Gets or sets the collation.
    /// </summary>
    public SqlCollation SqlCollation {
      get { return sqlCollation; }
      set { sqlCollation = value; }
    }

    /// <summary>
    /// Gets or sets whether the column accepts null.
    /// </summary>
    public bool Nullable {
      get { return nullable; }
      set { nullable = value; }
    }

    /// <summary>
    /// Gets or sets whether the column's values come from a generator.
    /// </summary>
    public bool AutoIncrement {
      get { return autoIncrement; }
      set { autoIncrement = value; }
    }

    /// <summary>
    /// Gets the last value generated for an auto-increment column.
    /// </summary>
    public object LastGeneratedValue {
      get { return lastGeneratedValue; }
    }

    /// <summary>
    /// Gets or sets what the column holds.
    /// </summary>
    public ColumnContentDescription ContentDescription {
      get { return contentDescription; }
      set { contentDescription = value; }
    }

    /// <summary>
    /// Gets or sets the column set the column belongs to; each column set writes itself here.
    /// </summary>
    public FieldColumnSet RelatedColumnSet {
      get { return relatedColumnSet; }
      set { relatedColumnSet = value; }
    }

    /// <summary>
    /// Gets the field of <see cref="RelatedColumnSet"/>, or null.
    /// </summary>
    public Field RelatedField {
      get { return relatedColumnSet==null ? null : relatedColumnSet.RelatedField; }
    }

    /// <summary>
    /// Gets the culture of <see cref="RelatedColumnSet"/>, or null.
    /// </summary>
    public Culture Culture {
      get { return relatedColumnSet==null ? null : relatedColumnSet.Culture; }
    }

    /// <summary>
    /// Gets the culture name, or "" when the column has no culture.
    /// </summary>
    public string CultureSuffix {
      get {
        Culture culture = Culture;
        return culture==null ? "" : culture.Name;
      }
    }

    /// <summary>
    /// Returns a copy with the same name and type properties, but with no table and no column set.
    /// </summary>
    public object Clone()
    {
      Column result = new Column(Name, null);
      result.sqlType = sqlType;
      result.size = size;
      result.fractionalSize = fractionalSize;
      result.sqlCollation = sqlCollation;
      result.nullable = nullable;
      result.autoIncrement = autoIncrement;
      result.contentDescription = contentDescription;
      return result;
    }

    /// <summary>
    /// Gets the quoted name of the column.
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

    /// <summary>
    /// Dumps the column type and properties.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "SqlType: " + sqlType + ", Size: " + size + ", FractionalSize: " + fractionalSize +
        ", SqlCollation: " + sqlCollation + ", Nullable: " + nullable + ", AutoIncrement: " + autoIncrement);
      Field field = RelatedField;
      output.WriteLine(indent + "ContentDescription: " + contentDescription +
        ", RelatedField: " + (field==null ? "" : field.AbsoluteName) + ", Culture: " + CultureSuffix);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Column"/> class.
    /// </summary>
    public Column()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Column"/> class and adds it to the table.
    /// </summary>
    /// <param name="name">Name of the column.</param>
    /// <param name="table">Table the column belongs to (null for none).</param>
    public Column(string name, Table table)
      : base(name)
    {
      Table = table;
    }
  }
}

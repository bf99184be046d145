using System;
using System.IO;
using DataObjects.NET.ObjectModel;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A column of a <see cref="ViewLayer"/>, reading a table <see cref="DatabaseModel.Column"/>.
  /// </summary>
  [Serializable]
  public sealed class ViewLayerColumn : Node, IColumn
  {
    private ViewLayer layer;
    private Column column;
    private Field relatedField;

    /// <summary>
    /// Gets or sets the layer; setting it adds the column to the layer.
    /// </summary>
    public ViewLayer Layer {
      get { return layer; }
      set {
        layer = value;
        value.columns.Add(this);
      }
    }

    /// <summary>
    /// Gets or sets the table column read.
    /// </summary>
    public Column Column {
      get { return column; }
      set { column = value; }
    }

    /// <summary>
    /// Gets or sets the field the column shows.
    /// </summary>
    public Field RelatedField {
      get { return relatedField; }
      set { relatedField = value; }
    }

    /// <summary>
    /// Gets the culture name of the table column, or "".
    /// </summary>
    public string CultureSuffix {
      get { return column==null ? "" : column.CultureSuffix; }
    }

    /// <summary>
    /// Gets the quoted name of the column.
    /// </summary>
    public override string QuotedName {
      get { return layer.View.Schema.Utils.QuoteIdentifier(Name); }
    }

    /// <summary>
    /// Gets the quoted name of the column (layers have no name of their own in SQL).
    /// </summary>
    public override string FullQuotedName {
      get { return QuotedName; }
    }

    /// <summary>
    /// Dumps the table column read.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "Column: " + (column==null ? "" : 
        (column.Table==null ? "" : column.Table.Name + ".") + column.Name));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewLayerColumn"/> class.
    /// </summary>
    public ViewLayerColumn()
    {
    }
  }

  /// <summary>
  /// The columns of a <see cref="ViewLayer"/>.
  /// </summary>
  [Serializable]
  public sealed class ViewLayerColumnCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the column at the specified index.
    /// </summary>
    public ViewLayerColumn this[int index] {
      get { return (ViewLayerColumn) List[index]; }
    }

    /// <summary>
    /// Adds a column.
    /// </summary>
    public int Add(ViewLayerColumn column)
    {
      return List.Add(column);
    }
  }
}

using System;
using System.IO;
using DataObjects.NET.ObjectModel;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A column of a <see cref="View"/>, showing a table <see cref="DatabaseModel.Column"/>.
  /// </summary>
  [Serializable]
  public sealed class ViewColumn : Node, IColumn
  {
    private View view;
    private Column column;
    private FieldViewColumnSet relatedColumnSet;

    /// <summary>
    /// Gets or sets the view; setting it adds the column to that view's <see cref="DatabaseModel.View.Columns"/>.
    /// </summary>
    public View View {
      get { return view; }
      set {
        view = value;
        value.Columns.Add(this);
      }
    }

    /// <summary>
    /// Gets or sets the table column shown.
    /// </summary>
    public Column Column {
      get { return column; }
      set { column = value; }
    }

    /// <summary>
    /// Gets or sets the view column set the column belongs to; each view column set writes itself here.
    /// </summary>
    public FieldViewColumnSet RelatedColumnSet {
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
    /// Gets the culture name of <see cref="RelatedColumnSet"/>, or "" when it has no culture.
    /// </summary>
    public string CultureSuffix {
      get {
        Culture culture = relatedColumnSet==null ? null : relatedColumnSet.Culture;
        return culture==null ? "" : culture.Name;
      }
    }

    /// <summary>
    /// Gets the quoted name of the column.
    /// </summary>
    public override string QuotedName {
      get { return view.Schema.Utils.QuoteIdentifier(Name); }
    }

    /// <summary>
    /// Gets the quoted name qualified by the view name.
    /// </summary>
    public override string FullQuotedName {
      get { return view.Schema.Utils.QuoteIdentifier(view.Name, Name); }
    }

    /// <summary>
    /// Dumps the table column shown.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "Column: " + (column==null ? "" : 
        (column.Table==null ? "" : column.Table.Name + ".") + column.Name));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewColumn"/> class.
    /// </summary>
    public ViewColumn()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewColumn"/> class and adds it to the view.
    /// </summary>
    /// <param name="name">Name of the column.</param>
    /// <param name="view">View the column belongs to.</param>
    public ViewColumn(string name, View view)
      : base(name)
    {
      View = view;
    }
  }
}

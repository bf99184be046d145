using System;
using System.Collections;
using System.IO;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// One part of a layered <see cref="View"/>: the columns it reads from one table.
  /// </summary>
  [Serializable]
  public sealed class ViewLayer : Node, IEnumerable
  {
    private View view;
    private Table relatedTable;
    private ObjectModel.Type relatedType;
    internal ViewLayerColumnCollection columns = new ViewLayerColumnCollection();

    /// <summary>
    /// Gets the view the layer belongs to.
    /// </summary>
    public View View {
      get { return view; }
    }

    /// <summary>
    /// Gets or sets the table the layer reads from.
    /// </summary>
    public Table RelatedTable {
      get { return relatedTable; }
      set { relatedTable = value; }
    }

    /// <summary>
    /// Gets or sets the type whose rows the layer shows.
    /// </summary>
    public ObjectModel.Type RelatedType {
      get { return relatedType; }
      set { relatedType = value; }
    }

    /// <summary>
    /// Gets the number of columns.
    /// </summary>
    public int Count {
      get { return columns.Count; }
    }

    /// <summary>
    /// Gets the column at the specified index.
    /// </summary>
    public ViewLayerColumn this[int index] {
      get { return columns[index]; }
    }

    /// <summary>
    /// Returns an enumerator of the columns.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      return columns.GetEnumerator();
    }

    /// <summary>
    /// Gets the quoted name of the layer.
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
    /// Locks the layer and its columns.
    /// </summary>
    public override void Lock(bool recursive)
    {
      base.Lock(recursive);
      columns.Lock(recursive);
    }

    /// <summary>
    /// Dumps the table, the type and the columns.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      output.WriteLine(indent + "RelatedTable: " + (relatedTable==null ? "" : relatedTable.Name) +
        ", RelatedType: " + (relatedType==null ? "" : relatedType.Name));
      output.WriteLine(indent + "Columns:");
      columns.Dump(output, indent + " ");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewLayer"/> class and adds it to the view.
    /// </summary>
    /// <param name="view">View the layer belongs to.</param>
    public ViewLayer(View view)
    {
      this.view = view;
      view.Layers.Add(this);
    }
  }
}

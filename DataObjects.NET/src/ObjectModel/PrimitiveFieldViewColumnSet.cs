namespace DataObjects.NET.ObjectModel
{
  using System;
  using System.Collections;
  using DataObjects.NET.DatabaseModel;
  using DataObjects.NET.Exceptions;

  /// <summary>
  /// Represents a set of columns in a database, which corresponds
  /// to <see cref="PrimitiveField"/> instance.
  /// </summary>
  /// 
  [Serializable]
  public sealed class PrimitiveFieldViewColumnSet : FieldViewColumnSet
  {
    /// <summary>
    /// A single-slot array, so the array-based members behave like those of the multi-column sets.
    /// </summary>
    private ViewColumn[] columns;

    /// <summary>
    /// Gets or sets <see cref="PrimitiveFieldRelationDescriptor"/>, containing this instance
    /// or <see langword="null" />, if it is not in a <see cref="PrimitiveFieldRelationDescriptor"/>.
    /// </summary>
    public new PrimitiveFieldRelationDescriptor RelationDescriptor
    {
      get { return (PrimitiveFieldRelationDescriptor) ((ColumnSetBase) this).RelationDescriptor; }
      set { ((ColumnSetBase) this).RelationDescriptor = value; }
    }

    /// <summary>
    /// Gets <see cref="PrimitiveField"/>, that designates value
    /// from [full recordset fetch]&lt;i&gt;left source&lt;/i&gt;, placed in this view.
    /// </summary>
    public new PrimitiveField RelatedField
    {
      get { return (PrimitiveField) base.RelatedField; }
    }

    /// <summary>
    /// Gets or sets <see cref="ViewColumn"/> factoring a value from a left fetch recordset.
    /// </summary>
    public ViewColumn Column
    {
      get { return columns[0]; }
      set
      {
        if (IsLocked)
          throw new InstanceIsLockedException();
        // The replaced view column is detached before the new one is stored and attached.
        ViewColumn column = columns[0];
        if (column!=null)
          column.RelatedColumnSet = null;
        columns[0] = value;
        if (value!=null)
          value.RelatedColumnSet = this;
      }
    }

    #region IColumnSet Members

    /// <summary>
    /// Removes specified column from this instance without any validation.
    /// </summary>
    /// <param name="column">Column to remove.</param>
    /// <exception cref="InstanceIsLockedException">This instance is locked.</exception>
    public override void Remove(IColumn column)
    {
      if (IsLocked)
        throw new InstanceIsLockedException();
      // Columns are compared by reference. Any other argument leaves the set unchanged.
      if (columns[0] == column)
        columns[0] = null;
    }

    /// <summary>
    /// Determines whether an item is in the <see cref="ColumnSetBase"/>.
    /// </summary>
    /// <param name="column">Column to check.</param>
    /// <returns>A <see cref="bool"/> value indicating whether
    /// an item is in the <see cref="ColumnSetBase"/>.</returns>
    public override bool Contains(IColumn column)
    {
      return columns[0] == column;
    }

    #endregion

    #region ICollection Members

    /// <summary>
    /// Copies the entire <see cref="ColumnSetBase" /> to a compatible one-dimensional 
    /// <see cref="Array"/>, starting at the specified index of the target array.
    /// </summary>
    /// <param name="array">
    /// The one-dimensional <see cref="Array"/> that is the destination of the elements copied 
    /// from <see cref="ColumnSetBase"/>. The <see cref="Array"/> must have zero-based indexing.
    /// </param>
    /// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param>
    public override void CopyTo(Array array, int index)
    {
      // Writes at most one element, at index. Nothing is written when the slot is empty.
      if (columns[0]!=null) 
        array.SetValue(columns[0], index);
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="ColumnSetBase"/>.
    /// </summary>
    public override int Count
    {
      // Either 0 or 1.
      get {return columns[0]==null ? 0 : 1;}
    }

    /// <summary>
    /// Sync root object for this collection.
    /// </summary>
    public override object SyncRoot
    {
      get { return columns.SyncRoot; }
    }

    /// <summary>
    /// Gets a value indicating whether access to the collection is synchronized (thread-safe).
    /// </summary>
    public override bool IsSynchronized
    {
      get { return columns.IsSynchronized; }
    }

    #endregion

    #region IEnumerable Members

    /// <summary>
    /// Returns an <see cref="IEnumerator"/> that can iterate 
    /// through the <see cref="ColumnSetBase"/>.
    /// </summary>
    /// <returns><see cref="IEnumerator"/> that can iterate 
    /// through the <see cref="ColumnSetBase"/>.</returns>
    public override IEnumerator GetEnumerator()
    {
      // The null slot is skipped, so an empty set enumerates nothing.
      return new SkipNullEnumerator(new IEnumerator[] {columns.GetEnumerator()});
    }

    #endregion

    public override void Dump(System.IO.TextWriter output, string indent)
    {
      // Column must be set here, since it is dumped without a presence check.
      output.WriteLine(indent + "View column:");
      Column.Dump(output, indent);
    }
 

    // Constructors

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="column">Column to place in this set.</param>
    public PrimitiveFieldViewColumnSet(ViewColumn column)
      : this(column, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="column">Column to place in this set.</param>
    /// <param name="culture">The <see cref="Culture"/> of <see cref="FieldViewColumnSet"/> instance.</param>
    public PrimitiveFieldViewColumnSet(ViewColumn column, Culture culture)
      : base(culture)
    {
      // The column may be null. It is attached to this set only when present.
      columns = new ViewColumn[] {column};
      if (column!=null)
        column.RelatedColumnSet = this;
    }
  }
}

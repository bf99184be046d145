namespace DataObjects.NET.ObjectModel
{
  using System;
  using System.Collections;
  using DataObjects.NET.DatabaseModel;
  using DataObjects.NET.Exceptions;

  /// <summary>
  /// Represents set of columns in a DatabaseView,
  /// which corresponds to <see cref="DataObjectCollectionField"/>
  /// instance.
  /// </summary>
  [Serializable]
  public sealed class DataObjectCollectionFieldViewColumnSet : FieldViewColumnSet
  {
    /// <summary>
    /// Four fixed slots, written by the setters as 0 owner id, 1 owner type id, 2 item id, 3 item
    /// type id. The getters may read the owner and item pairs swapped; see InvertRead.
    /// </summary>
    private ViewColumn[] columns;
    /// <summary>
    /// Cache for InvertRead: -1 means not computed yet, 0 false, 1 true. It is excluded from
    /// serialization.
    /// </summary>
    [NonSerialized]
    private int invertRead = -1;

    // Constructors

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="culture">Culture used to fetch field value.</param>
    public DataObjectCollectionFieldViewColumnSet(Culture culture)
      : base(culture)
    {
      columns = new ViewColumn[4];
    }


    // Properties

    private bool InvertRead
    {
      get
      {
        // The cached answer is used only after it has been stored, which happens only once the
        // instance is locked.
        if (this.invertRead >= 0)
          return invertRead==1;
        // Reads are inverted when the paired field is itself a DataObjectCollectionField, so both
        // ends of the relation are collections.
        int invert = (RelatedField.PairTo is DataObjectCollectionField) ? 1 : 0;
        // An unlocked instance may still change, so the answer is recomputed on every read until
        // the instance is locked.
        if (IsLocked)
          this.invertRead = invert;
        return invert==1;
      }
    }

    /// <summary>
    /// Gets or sets <see cref="DataObjectCollectionFieldRelationDescriptor"/>
    /// containing this instance or <see langword="null" />, if it is not in a <see cref="DataObjectCollectionFieldRelationDescriptor"/>.
    /// </summary>
    public new DataObjectCollectionFieldRelationDescriptor RelationDescriptor
    {
      get { return (DataObjectCollectionFieldRelationDescriptor) ((ColumnSetBase) this).RelationDescriptor; } 
      set { ((ColumnSetBase) this).RelationDescriptor = value; }
    }

    /// <summary>
    /// Gets <see cref="DataObjectCollectionField"/>, that designates value
    /// from [full recordset fetch]&lt;i&gt;left source&lt;/i&gt;, placed in this view.
    /// </summary>
    public new DataObjectCollectionField RelatedField
    {
      get { return (DataObjectCollectionField) base.RelatedField; }
    }

    /// <summary>
    /// Gets or sets view column factoring an owner <see cref="EntityObject"/>
    /// type identifier into a query or <see langword="null" />, if it is not in a query.
    /// </summary>
    public ViewColumn OwnerIdColumn
    {
      // With InvertRead the owner and item pairs swap: owner id is read from slot 2 and item id
      // from slot 0. Setters always write the unswapped slot.
      get { return columns[InvertRead ? 2 : 0]; }
      set { SetColumn(0, value); }
    }

    /// <summary>
    /// Gets or sets view column factoring a owner <see cref="EntityObject"/>
    /// identifier into a query or <see langword="null" />, if it is not in a query.
    /// </summary>
    public ViewColumn OwnerTypeIdColumn
    {
      get { return columns[InvertRead ? 3: 1]; }
      set { SetColumn(1, value); }
    }
    /// <summary>
    /// Gets or sets view column factoring an item <see cref="EntityObject"/>
    /// type identifier into a query or <see langword="null" />, if it is not in a query.
    /// </summary>
    public ViewColumn ItemIdColumn
    {
      get { return columns[InvertRead ? 0: 2]; }
      set { SetColumn(2, value); }
    }

    /// <summary>
    /// Gets or sets <see cref="ViewColumn"/> factoring a item <see cref="EntityObject"/>
    /// identifier into a query or <see langword="null" />, if it is not in a query.
    /// </summary>
    public ViewColumn ItemTypeIdColumn
    {
      get { return columns[InvertRead ? 1: 3]; }
      set { SetColumn(3, value); }
    }

    /// <summary>
    /// Keeps the column back-references consistent. The displaced column is detached only if it
    /// points to this set, and the new column is attached only if it belongs to no set yet.
    /// </summary>
    private void SetColumn(int index, ViewColumn column)
    {
      if (IsLocked)
        throw new InstanceIsLockedException();
      ViewColumn old = columns[index];
      if (old!=null && old.RelatedColumnSet==this)
        old.RelatedColumnSet = null;
      columns[index] = column;
      if (column!=null && column.RelatedColumnSet==null)
        column.RelatedColumnSet = this;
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
      // Every slot is checked, so a column stored in two slots is cleared from both.
      int count = columns.Length;
      for (int i = 0; i < count; i++)
      {
        if (columns[i] == column)
          columns[i] = null;
      }
    }

    /// <summary>
    /// Determines whether an item is in the <see cref="ColumnSetBase"/>.
    /// </summary>
    /// <param name="column">Column to check.</param>
    /// <returns>A <see cref="bool"/> value indicating whether
    /// an item is in the <see cref="ColumnSetBase"/>.</returns>
    public override bool Contains(IColumn column)
    {
      int count = columns.Length;
      for (int i = 0; i < count; i++)
      {
        if (columns[i] == column)
          return true;
      }
      return false;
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
      foreach (ViewColumn column in this)
        array.SetValue(column, index++);
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="ColumnSetBase"/>.
    /// </summary>
    public override int Count {
      get {
        // Counts non-null slots. For example, with the id columns set and both type id columns
        // null, this gives 4 - 2 = 2.
        int result = columns.Length;
        foreach (ViewColumn column in columns) {
          if (column==null)
            result--;
        }
        return result;
      }
    }

    /// <summary>
    /// Sync root object for this collection.
    /// </summary>
    public override object SyncRoot {
      get { return columns.SyncRoot; }
    }

    /// <summary>
    /// Gets a value indicating whether access to the collection is synchronized (thread-safe).
    /// </summary>
    public override bool IsSynchronized {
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
      // Empty slots are skipped, so foreach and CopyTo see only assigned columns, in slot order.
      return new SkipNullEnumerator(new IEnumerator[] {columns.GetEnumerator()});
    }

    #endregion

    public override void Dump(System.IO.TextWriter output, string indent)
    {
      // The type id columns are optional and are dumped only when present.
      output.WriteLine(indent + "DataObjectCollection view columns:");
      OwnerIdColumn.Dump(output, indent);
      if (OwnerTypeIdColumn != null)
        OwnerTypeIdColumn.Dump(output, indent);
      ItemIdColumn.Dump(output, indent);
      if (ItemTypeIdColumn != null)
        ItemTypeIdColumn.Dump(output, indent);
    }
 
  }
}

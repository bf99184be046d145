namespace DataObjects.NET.ObjectModel
{
  using System;
  using System.Collections;
  using DataObjects.NET.DatabaseModel;
  using DataObjects.NET.Exceptions;

  /// <summary>
  /// Represents a set of columns in a <see cref="DatabaseView"/>, which
  /// corresponds to <see cref="KeyField"/> instance.
  /// </summary>
  [Serializable]
  public sealed class KeyFieldViewColumnSet : FieldViewColumnSet
  {
    /// <summary>
    /// Two slots: 0 is the id view column and 1 is the type id view column. The type id slot may be
    /// null.
    /// </summary>
    private ViewColumn[] columns;

    /// <summary>
    /// Gets or sets <see cref="KeyFieldRelationDescriptor"/>, containing this instance
    /// or <see langword="null" />, if it is not in a <see cref="KeyFieldRelationDescriptor"/>.
    /// </summary>
    public new KeyFieldRelationDescriptor RelationDescriptor {
      get { return (KeyFieldRelationDescriptor) ((ColumnSetBase) this).RelationDescriptor; }
      set { ((ColumnSetBase) this).RelationDescriptor = value; }
    }

    /// <summary>
    /// Gets <see cref="KeyField"/>, that designates value
    /// from [full recordset fetch]&lt;i&gt;left source&lt;/i&gt;, placed in this view.
    /// </summary>
    public new KeyField RelatedField
    {
      get { return (KeyField) base.RelatedField; }
    }

    /// <summary>
    /// Gets or sets <see cref="ViewColumn"/> factoring a value of the <see cref="KeyField"/>.<see cref="KeyField.Id"/>
    /// </summary>
    public ViewColumn IdColumn {
      get { return columns[0]; }
      set {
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

    /// <summary>
    /// Gets or sets <see cref="Column"/> factoring a value of the <see cref="KeyField"/>.<see cref="KeyField.TypeId"/>
    /// or <see langword="null" />, if <see cref="KeyField"/> is not type polymorphic.
    /// </summary>
    public ViewColumn TypeIdColumn
    {
      get { return columns[1]; }
      set {
        if (IsLocked)
          throw new InstanceIsLockedException();
        // Same detach-then-attach order as IdColumn, applied to slot 1.
        ViewColumn column = columns[1];
        if (column!=null)
          column.RelatedColumnSet = null;
        columns[1] = value;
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
      // Both slots are checked, so a column stored in both is cleared from both.
      if (columns[0] == column)
        columns[0] = null;
      if (columns[1] == column)
        columns[1] = null;
    }

    /// <summary>
    /// Determines whether an item is in the <see cref="ColumnSetBase"/>.
    /// </summary>
    /// <param name="column">Column to check.</param>
    /// <returns>A <see cref="bool"/> value indicating whether
    /// an item is in the <see cref="ColumnSetBase"/>.</returns>
    public override bool Contains(IColumn column)
    {
      // Columns are compared by reference.
      return columns[0] == column
             || columns[1] == column;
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
    public override int Count
    {
      // Only non-null slots are counted, giving a value from 0 to 2.
      get { return (columns[0]==null?0:1) + (columns[1]==null?0:1); }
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
      // Null slots are skipped, so CopyTo writes exactly Count items.
      return new SkipNullEnumerator(new IEnumerator[] {columns.GetEnumerator()});
    }

    #endregion

    public override void Dump(System.IO.TextWriter output, string indent)
    {
      // Each view column is labelled and dumped only if present.
      if (IdColumn != null) {
        output.WriteLine(indent + "IdViewColumn:");
        IdColumn.Dump(output, indent);
      }

      if (TypeIdColumn != null) {
        output.WriteLine(indent + "TypeIdViewColumn:");
        TypeIdColumn.Dump(output, indent);
      }
    }
    

    // Constructors

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="idColumn">The ID <see cref="ViewColumn"/>.</param>
    /// <param name="typeIdColumn">The Type ID <see cref="ViewColumn"/>.</param>
    public KeyFieldViewColumnSet(ViewColumn idColumn, ViewColumn typeIdColumn)
      : base(null as Culture)
    {
      // idColumn is dereferenced unconditionally, so it must not be null. typeIdColumn may be null
      // and is then left unattached.
      columns = new ViewColumn[] {idColumn, typeIdColumn};
      idColumn.RelatedColumnSet = this;
      if (typeIdColumn!=null) 
        typeIdColumn.RelatedColumnSet = this;
    }
  }
}

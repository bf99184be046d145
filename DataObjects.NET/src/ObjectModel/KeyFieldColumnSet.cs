namespace DataObjects.NET.ObjectModel
{
  using System;
  using System.Collections;
  using DataObjects.NET.DatabaseModel;
  using DataObjects.NET.Exceptions;

  /// <summary>
  /// Represents a set of columns in a database, which corresponds
  /// to <see cref="KeyField"/> instance.
  /// </summary>
  [Serializable]
  public sealed class KeyFieldColumnSet : FieldColumnSet
  {
    /// <summary>
    /// Two slots: 0 is the id column and 1 is the type id column. The type id slot is null when the
    /// key field is not type polymorphic.
    /// </summary>
    private Column[] columns;

    /// <summary>
    /// Gets or sets <see cref="KeyFieldRelationDescriptor"/>, containing this instance
    /// or <see langword="null" />, if it is not in a <see cref="KeyFieldRelationDescriptor"/>.
    /// </summary>
    public new KeyFieldRelationDescriptor RelationDescriptor {
      get { return (KeyFieldRelationDescriptor) ((ColumnSetBase) this).RelationDescriptor; }
      set { ((ColumnSetBase) this).RelationDescriptor = value; }
    }

    /// <summary>
    /// Gets <see cref="KeyField"/>, that source value is stored in this set.
    /// </summary>
    public new KeyField RelatedField
    {
      get { return (KeyField) base.RelatedField; }
    }

    /// <summary>
    /// Gets or sets <see cref="Column"/> factoring a value of the <see cref="KeyField"/>.<see cref="KeyField.Id"/>
    /// </summary>
    public Column IdColumn {
      get { return columns[0]; }
      set {
        if (IsLocked)
          throw new InstanceIsLockedException();
        // The replaced column is detached before the new one is stored, so a column never keeps
        // pointing at a set it has left.
        Column column = columns[0];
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
    public Column TypeIdColumn
    {
      get { return columns[1]; }
      set {
        if (IsLocked)
          throw new InstanceIsLockedException();
        // Same detach-then-attach order as IdColumn, applied to slot 1.
        Column column = columns[1];
        if (column!=null)
          column.RelatedColumnSet = null;
        columns[1] = value;
        if (value!=null)
          value.RelatedColumnSet = this;
      }
    }


    #region ICloneable
    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>Copy of this instance.</returns>
    /// <exception cref="InstanceIsLockedException">This instance is locked.</exception>
    public override object Clone()
    {
      // Locked instances cannot be cloned, so a copy is only ever made from a set that can still
      // change.
      if (IsLocked)
        throw new InstanceIsLockedException();
      return new KeyFieldColumnSet(this);
    }

    #endregion

    // Constructors

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="idColumn">The ID <see cref="Column"/>.</param>
    /// <param name="typeIDColumn">The type ID <see cref="Column"/>.</param>
    public KeyFieldColumnSet(Column idColumn, Column typeIDColumn)
      : base(null as Culture)
    {
      // Slot order fixes the meaning: 0 is id and 1 is type id. Either argument may be null.
      columns = new Column[] {idColumn, typeIDColumn};
    }

    /// <summary>
    /// Copy constructor for this type.
    /// </summary>
    /// <param name="source">A <see cref="KeyFieldColumnSet"/> being cloned.</param>
    private KeyFieldColumnSet(KeyFieldColumnSet source)
      : base(source)
    {
      // The array is copied first to get the same length. Each column is then replaced by its own
      // clone attached to the new set, so the source's columns keep their owner.
      columns = (Column[]) source.columns.Clone();
      for (int i = 0, count = columns.Length; i < count; i++) {
        Column column = columns[i];
        if (column!=null) {
          columns[i] = column = (Column) column.Clone();
          column.RelatedColumnSet = this;
        }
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
      foreach (Column column in this)
        array.SetValue(column, index++);
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="ColumnSetBase"/>.
    /// </summary>
    public override int Count {
      // Only non-null slots are counted. For example, an id column alone gives 1, and id plus type
      // id gives 2.
      get { return (columns[0]==null?0:1) + (columns[1]==null?0:1); }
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
      // Null slots are skipped, so CopyTo writes exactly Count items starting at index.
      return new SkipNullEnumerator(new IEnumerator[] {columns.GetEnumerator()});
    }

    #endregion
    
    public override void Dump(System.IO.TextWriter output, string indent)
    {
      // Each column is labelled and dumped only if present.
      if (IdColumn != null) {
        output.WriteLine(indent + "IdColumn:");
        IdColumn.Dump(output, indent);
      }

      if (TypeIdColumn != null) {
        output.WriteLine(indent + "TypeIdColumn:");
        TypeIdColumn.Dump(output, indent);
      }
    }
  }
}

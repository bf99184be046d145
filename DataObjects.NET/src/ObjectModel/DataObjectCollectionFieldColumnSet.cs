using System;
using System.Collections;
using System.IO;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Represents a set of columns in a database, which corresponds
  /// to <see cref="DataObjectCollectionField"/> instance.
  /// </summary>
  [Serializable]
  public sealed class DataObjectCollectionFieldColumnSet : FieldColumnSet
  {
    /// <summary>
    /// Slots: 0 owner id, 1 owner type id, 2 item id, 3 item type id.
    /// </summary>
    private Column[] columns;

    /// <summary>
    /// Gets or sets <see cref="DataObjectCollectionFieldRelationDescriptor"/> containing this instance.
    /// </summary>
    public new DataObjectCollectionFieldRelationDescriptor RelationDescriptor
    {
      get { return (DataObjectCollectionFieldRelationDescriptor) ((ColumnSetBase) this).RelationDescriptor; }
      set { ((ColumnSetBase) this).RelationDescriptor = value; }
    }

    /// <summary>
    /// Gets <see cref="DataObjectCollectionField"/> whose value is stored in this set.
    /// </summary>
    public new DataObjectCollectionField RelatedField
    {
      get { return (DataObjectCollectionField) base.RelatedField; }
    }

    /// <summary>
    /// Gets or sets the owner id <see cref="Column"/>.
    /// </summary>
    public Column OwnerIdColumn
    {
      get { return columns[0]; }
      set { SetColumn(0, value); }
    }

    /// <summary>
    /// Gets or sets the owner type id <see cref="Column"/>, or <see langword="null"/>.
    /// </summary>
    public Column OwnerTypeIdColumn
    {
      get { return columns[1]; }
      set { SetColumn(1, value); }
    }

    /// <summary>
    /// Gets or sets the item id <see cref="Column"/>.
    /// </summary>
    public Column ItemIdColumn
    {
      get { return columns[2]; }
      set { SetColumn(2, value); }
    }

    /// <summary>
    /// Gets or sets the item type id <see cref="Column"/>, or <see langword="null"/>.
    /// </summary>
    public Column ItemTypeIdColumn
    {
      get { return columns[3]; }
      set { SetColumn(3, value); }
    }

    private void SetColumn(int index, Column column)
    {
      if (IsLocked)
        throw new InstanceIsLockedException();
      Column old = columns[index];
      if (old!=null && old.RelatedColumnSet==this)
        old.RelatedColumnSet = null;
      columns[index] = column;
      // A column already owned by another set (e.g. a reference column) keeps its owner.
      if (column!=null && column.RelatedColumnSet==null)
        column.RelatedColumnSet = this;
    }

    /// <inheritdoc/>
    public override object Clone()
    {
      if (IsLocked)
        throw new InstanceIsLockedException();
      return new DataObjectCollectionFieldColumnSet(this);
    }

    /// <inheritdoc/>
    public override void Remove(IColumn column)
    {
      for (int i = 0; i < columns.Length; i++)
        if (columns[i] == column)
          columns[i] = null;
    }

    /// <inheritdoc/>
    public override bool Contains(IColumn column)
    {
      for (int i = 0; i < columns.Length; i++)
        if (columns[i] == column)
          return true;
      return false;
    }

    /// <inheritdoc/>
    public override void CopyTo(Array array, int index)
    {
      foreach (Column column in this)
        array.SetValue(column, index++);
    }

    /// <inheritdoc/>
    public override int Count {
      get {
        int result = 0;
        foreach (Column column in columns)
          if (column!=null)
            result++;
        return result;
      }
    }

    /// <inheritdoc/>
    public override object SyncRoot {
      get { return columns.SyncRoot; }
    }

    /// <inheritdoc/>
    public override bool IsSynchronized {
      get { return columns.IsSynchronized; }
    }

    /// <inheritdoc/>
    public override IEnumerator GetEnumerator()
    {
      return new SkipNullEnumerator(new IEnumerator[] {columns.GetEnumerator()});
    }

    /// <inheritdoc/>
    public override void Dump(TextWriter output, string indent)
    {
      output.WriteLine(indent + "DataObjectCollection columns:");
      OwnerIdColumn.Dump(output, indent);
      if (OwnerTypeIdColumn != null)
        OwnerTypeIdColumn.Dump(output, indent);
      ItemIdColumn.Dump(output, indent);
      if (ItemTypeIdColumn != null)
        ItemTypeIdColumn.Dump(output, indent);
    }

    // Constructors

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="culture">The <see cref="Culture"/> of the set.</param>
    public DataObjectCollectionFieldColumnSet(Culture culture)
      : base(culture)
    {
      columns = new Column[4];
    }

    /// <summary>
    /// Copy constructor: the copy holds clones of the columns.
    /// </summary>
    private DataObjectCollectionFieldColumnSet(DataObjectCollectionFieldColumnSet source)
      : base(source)
    {
      columns = new Column[4];
      for (int i = 0; i < columns.Length; i++)
        if (source.columns[i]!=null)
          SetColumn(i, (Column) source.columns[i].Clone());
    }
  }
}

namespace DataObjects.NET
{
  using System;
  using System.Collections;
  using DataObjects.NET.Database;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// The value of a <see cref="ValueTypeCollectionField"/>: the values (or structs) its owner holds.
  /// </summary>
  public class ValueTypeCollection : PersistentCollectionBase
  {
    private ValueTypeCollectionField field;
    /// <summary>The item ids in the order of the items; null after an add (the database gives the new id).</summary>
    private ArrayList itemIds;

    /// <summary>Adds the <paramref name="item"/>.</summary>
    public int Add(object item)
    {
      return List.Add(item);
    }

    /// <summary>Removes the first item equal to the <paramref name="item"/>.</summary>
    public void Remove(object item)
    {
      List.Remove(item);
    }

    /// <inheritdoc/>
    protected override void OnInsert(int index, object value)
    {
      Persister.Add(field, culture, owner.Key, GetColumnValues(value));
    }

    /// <inheritdoc/>
    protected override void OnInsertComplete(int index, object value)
    {
      itemIds = null;
    }

    /// <inheritdoc/>
    protected override void OnRemove(int index, object value)
    {
      Persister.Remove(field, culture, owner.Key, new Key((long)itemIds[index]));
      itemIds.RemoveAt(index);
    }

    /// <inheritdoc/>
    protected override void OnClearComplete()
    {
      itemIds = new ArrayList();
      base.OnClearComplete();
    }

    /// <summary>Tests whether the items are read in this transaction context and no item was added since.</summary>
    protected override bool IsLoaded
    {
      get { return loadedIn == owner.Session.TransactionContext && itemIds != null; }
    }

    /// <summary>Tests whether the items are stored as a struct (one contained field per member) or as one "Value".</summary>
    private bool IsStructItem
    {
      get {
        System.Type itemType = field.ItemType;
        return itemType.IsValueType && !itemType.IsPrimitive && !itemType.IsEnum && Nullable.GetUnderlyingType(itemType) == null;
      }
    }

    /// <summary>Gets the column values of the <paramref name="item"/> through the contained fields.</summary>
    private ColumnValueDictionary GetColumnValues(object item)
    {
      ColumnValueDictionary columnValues = new ColumnValueDictionary();
      ValueTypeCollectionFieldColumnSet columnSet = field.DatabaseRelationDescriptor.ColumnSets[culture];
      if (columnSet.OwnerTypeIdColumn != null)
        columnValues.Add(columnSet.OwnerTypeIdColumn, owner.Key.TypeID);
      foreach (Field contained in field.ContainedFields) {
        object value = IsStructItem ? field.ItemType.GetField(contained.Name).GetValue(item) : item;
        if (value == null)
          value = contained.CreateNullSubstitution();
        contained.InternalValueToRecord(owner.Session, owner, culture, value, columnValues);
      }
      return columnValues;
    }

    /// <summary>Reads the items (in the order of their ids) unless they are read in this transaction context.</summary>
    protected override void EnsureLoaded()
    {
      if (IsLoaded)
        return;
      string itemIdColumn = field.GetItemIdColumnName(culture);
      ArrayList items = new ArrayList();
      itemIds = new ArrayList();
      foreach (IDictionary record in Persister.LoadRange(field, culture, new Key[] { owner.Key })) {
        object item = IsStructItem ? Activator.CreateInstance(field.ItemType) : null;
        foreach (Field contained in field.ContainedFields) {
          object value = contained.InternalValueFromRecord(owner.Session, owner, culture, record);
          if (IsStructItem)
            field.ItemType.GetField(contained.Name).SetValue(item, value);
          else
            item = value;
        }
        items.Add(item);
        itemIds.Add(Convert.ToInt64(record[itemIdColumn]));
      }
      InnerList = items;
      loadedIn = owner.Session.TransactionContext;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ValueTypeCollection"/> class; an inherited <paramref name="field"/>
    /// is used as the declared one, whose contained fields have the columns of the shared collection table.
    /// </summary>
    internal ValueTypeCollection(DataObject owner, ValueTypeCollectionField field, Culture culture)
      : base(owner, (ValueTypeCollectionField)field.DeclaredField, culture)
    {
      this.field = (ValueTypeCollectionField)field.DeclaredField;
    }
  }
}

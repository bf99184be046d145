namespace DataObjects.NET
{
  using System;
  using System.Collections;
  using DataObjects.NET.Database;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// The value of a <see cref="ValueTypeCollectionField"/>: the values (or structs) its owner holds.
  /// The items are read on first use in each transaction context; each change is written to the database at once.
  /// </summary>
  public class ValueTypeCollection : MarshalByRefCollectionBase, ICollection
  {
    private DataObject owner;
    private ValueTypeCollectionField field;
    private Culture culture;
    /// <summary>The transaction context in which the items were read; they are read again in another one.</summary>
    private TransactionContext loadedIn;
    /// <summary>The item ids in the order of the items; null after an add (the database gives the new id).</summary>
    private ArrayList itemIds;

    /// <summary>Gets the number of items; counted in the database when the items are not read.</summary>
    public new int Count
    {
      get { return IsLoaded ? base.Count : Persister.Count(field, culture, owner.Key); }
    }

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

    /// <summary>Copies the items to the <paramref name="array"/>; ICollection is implemented again so that
    /// its Count and CopyTo (LINQ uses them) read the items first.</summary>
    public void CopyTo(Array array, int index)
    {
      EnsureLoaded();
      InnerList.CopyTo(array, index);
    }

    /// <inheritdoc/>
    public override IEnumerator GetEnumerator()
    {
      EnsureLoaded();
      return base.GetEnumerator();
    }

    /// <inheritdoc/>
    protected override void OnValidate(object value)
    {
      base.OnValidate(value);
      EnsureLoaded();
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
    protected override void OnClear()
    {
      Persister.Clear(field, culture, owner.Key);
    }

    /// <inheritdoc/>
    protected override void OnClearComplete()
    {
      itemIds = new ArrayList();
      loadedIn = owner.Session.TransactionContext;
    }

    private Persister Persister
    {
      get { return owner.Session.Persister; }
    }

    private bool IsLoaded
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
    private void EnsureLoaded()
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

    internal ValueTypeCollection(DataObject owner, ValueTypeCollectionField field, Culture culture)
    {
      this.owner = owner;
      this.field = field;
      this.culture = culture;
    }
  }
}

namespace DataObjects.NET
{
  using System;
  using System.Collections;
  using System.Data;
  using DataObjects.NET.Database;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// The value of a <see cref="DataObjectCollectionField"/>: the <see cref="DataObject"/>s its owner holds.
  /// </summary>
  public class DataObjectCollection : PersistentCollectionBase
  {
    private DataObjectCollectionField field;

    /// <summary>Adds the <paramref name="item"/>.</summary>
    public int Add(DataObject item)
    {
      return List.Add(item);
    }

    /// <summary>Removes the <paramref name="item"/>.</summary>
    public void Remove(DataObject item)
    {
      List.Remove(item);
    }

    /// <inheritdoc/>
    protected override void OnInsert(int index, object value)
    {
      Key itemKey = ((DataObject)value).Key;
      DataObjectCollectionFieldColumnSet columnSet = field.DatabaseRelationDescriptor.ColumnSets[culture];
      ColumnValueDictionary columnValues = new ColumnValueDictionary();
      columnValues.Add(columnSet.ItemIdColumn, itemKey.ID);
      if (columnSet.ItemTypeIdColumn != null)
        columnValues.Add(columnSet.ItemTypeIdColumn, itemKey.TypeID);
      if (columnSet.OwnerTypeIdColumn != null)
        columnValues.Add(columnSet.OwnerTypeIdColumn, owner.Key.TypeID);
      Persister.Add(field, culture, owner.Key, columnValues);
    }

    /// <inheritdoc/>
    protected override void OnRemove(int index, object value)
    {
      Persister.Remove(field, culture, owner.Key, ((DataObject)value).Key);
    }

    /// <summary>Tests whether the items are read in this transaction context and none of them is removed since.</summary>
    protected override bool IsLoaded
    {
      get {
        if (loadedIn != owner.Session.TransactionContext)
          return false;
        foreach (DataObject item in InnerList)
          if (item.removed)
            return false;
        return true;
      }
    }

    /// <summary>Reads the items (in the order of their ids) unless they are read in this transaction context.</summary>
    protected override void EnsureLoaded()
    {
      if (IsLoaded)
        return;
      string itemIdColumn = field.GetItemIdColumnName(culture);
      ArrayList items = new ArrayList();
      foreach (IDictionary record in Persister.LoadRange(field, culture, new Key[] { owner.Key })) {
        DataObject item = owner.Session[new Key(Convert.ToInt64(record[itemIdColumn]))];
        if (item != null)
          items.Add(item);
      }
      InnerList = items;
      loadedIn = owner.Session.TransactionContext;
    }

    /// <summary>
    /// Deletes the rows of the collections of the <paramref name="dataObject"/> and its rows in the collections
    /// of other instances, before the instance itself is deleted (the collection tables refer to both).
    /// </summary>
    internal static void RemoveCollectionRows(DataObject dataObject)
    {
      Session session = dataObject.Session;
      Persister persister = session.Persister;
      foreach (Field field in dataObject.type.Fields)
        if (field is ICollectionField)
          foreach (Culture culture in DataObject.GetCultures(field, session))
            persister.Clear((ICollectionField)field, culture, dataObject.Key);
      foreach (ObjectModel.Type type in session.Types)
        foreach (Field field in type.Fields) {
          DataObjectCollectionField collectionField = field as DataObjectCollectionField;
          if (collectionField == null || collectionField.AncestorField != null || !collectionField.ItemType.IsInstanceOfType(dataObject))
            continue;
          foreach (Culture culture in DataObject.GetCultures(field, session)) {
            bool isDistinct = false;
            ArrayList records;
            using (IDbCommand command = session.Domain.InternalDriver.CreateCommand(session.InternalRealConnection)) {
              if (session.transaction != null)
                command.Transaction = session.transaction.realTransaction;
              command.CommandText = persister.BuildQueryCommandText(collectionField, culture, false, false, "c",
                QueryOptions.Default, 0, "", session.Domain.Utils.QuoteIdentifier("c", collectionField.GetItemIdColumnName(culture)) + " = ?", null, "", "",
                ref isDistinct);
              IDbDataParameter parameter = command.CreateParameter();
              parameter.Value = dataObject.Key.ID;
              command.Parameters.Add(parameter);
              records = new ArrayList(persister.ExecuteAndFetchItems(command, 0));
            }
            string ownerIdColumn = collectionField.GetOwnerIdColumnName(culture);
            foreach (IDictionary record in records)
              persister.Remove(collectionField, culture, new Key(Convert.ToInt64(record[ownerIdColumn])), dataObject.Key);
          }
        }
    }

    internal DataObjectCollection(DataObject owner, DataObjectCollectionField field, Culture culture)
      : base(owner, field, culture)
    {
      this.field = field;
    }
  }
}

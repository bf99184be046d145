namespace DataObjects.NET
{
  using System;
  using System.Collections;
  using DataObjects.NET.Attributes;
  using DataObjects.NET.Database;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// Base of the persistent types. Persistent properties are C# properties whose accessors call
  /// <see cref="GetProperty"/> and <see cref="SetProperty"/> (a translatable property in the default
  /// culture). Instances are made by
  /// <see cref="DataObjects.NET.Session.CreateObject"/> or read by <see cref="DataObjects.NET.Session"/>'s indexer;
  /// each change is written to the database at once.
  /// </summary>
  public abstract class DataObject
  {
    private Key key;
    private Hashtable values = new Hashtable();
    internal Session session;
    internal ObjectModel.Type type;
    private int versionID;
    internal bool removed;
    /// <summary>The transaction context in which the state was last read or written.</summary>
    internal TransactionContext transactionContext;

    /// <summary>Gets the key of the instance.</summary>
    public Key Key
    {
      get { return key; }
    }

    /// <summary>Gets the session the instance belongs to.</summary>
    public Session Session
    {
      get { return session; }
    }

    /// <summary>Gets the version of the instance; each change increments it.</summary>
    public int VersionID
    {
      get { return versionID; }
    }

    /// <summary>Gets the key of the instance without access checks.</summary>
    internal Key GetInternalKey()
    {
      return key;
    }

    /// <summary>Sets the key of the instance.</summary>
    internal void SetInternalKey(Key key)
    {
      this.key = key;
    }

    /// <summary>Gets the value of the property.</summary>
    public object GetProperty(string name)
    {
      return GetProperty(name, null);
    }

    /// <summary>Gets the value of the property in the <paramref name="culture"/> (null: the default culture).</summary>
    public object GetProperty(string name, Culture culture)
    {
      Field field = GetField(name);
      field.AccessValidators.Validate(this, AccessType.Read, AccessCheckPoint.Online, name);
      culture = GetCulture(field.RootField, culture);
      object value = GetMember(field, culture);
      if (value != null && field is ReferenceField)
        return session[(Key)value];
      if (value == null && field is DataObjectCollectionField)
        values[GetValueKey(field.Name, culture)] = value = new DataObjectCollection(this, (DataObjectCollectionField)field, culture);
      if (value == null && field is ValueTypeCollectionField)
        values[GetValueKey(field.Name, culture)] = value = new ValueTypeCollection(this, (ValueTypeCollectionField)field, culture);
      return value;
    }

    /// <summary>Sets the value of the property.</summary>
    public void SetProperty(string name, object value)
    {
      SetProperty(name, null, value);
    }

    /// <summary>
    /// Sets the value of the property in the <paramref name="culture"/> (null: the default culture): runs the
    /// access validators, the value correctors and validators of the field, and writes the value with a new version.
    /// </summary>
    public void SetProperty(string name, Culture culture, object value)
    {
      Field field = GetField(name);
      field.AccessValidators.Validate(this, AccessType.Write, AccessCheckPoint.Online, name);
      culture = GetCulture(field.RootField, culture);
      foreach (object validator in field.Validators) {
        IPropertyValueCorrector corrector = validator as IPropertyValueCorrector;
        if (corrector != null)
          value = corrector.CorrectValue(this, name, culture, value);
        IPropertyValueValidator valueValidator = validator as IPropertyValueValidator;
        if (valueValidator != null)
          valueValidator.Validate(this, name, culture, value);
      }
      if (value == null)
        value = field.CreateNullSubstitution();
      if (value is DataObject)
        value = ((DataObject)value).Key;
      value = WithMember(field, culture, value);
      field = field.RootField;
      ColumnValueDictionary columnValues = new ColumnValueDictionary();
      type.Fields["VersionID"].InternalValueToRecord(session, this, null, versionID + 1, columnValues);
      field.InternalValueToRecord(session, this, culture, value, columnValues);
      try {
        session.Persister.UpdateInstanceColumns(type, columnValues, key, versionID);
      }
      catch (Exception e) {
        throw SubstituteException(e);
      }
      values[GetValueKey(field.Name, culture)] = value;
      versionID++;
    }

    /// <summary>
    /// Deletes the instance; first the references to it whose <see cref="AutoFixupAction"/> is Clear are replaced
    /// with null, its collections are cleared and it is removed from the collections that hold it.
    /// </summary>
    public void Remove()
    {
      EnsureState();
      try {
        ClearReferences();
        DataObjectCollection.RemoveCollectionRows(this);
        session.Persister.DeleteInstance(type, key, versionID);
      }
      catch (Exception e) {
        throw SubstituteException(e);
      }
      removed = true;
    }

    /// <summary>
    /// Sets to null every reference to the instance held by a reference field whose <see cref="AutoFixupAction"/>
    /// is Clear (its foreign key would refuse the delete); the referring instances are found in the view of the
    /// type declaring the field.
    /// </summary>
    private void ClearReferences()
    {
      Database.Utils utils = session.Domain.Utils;
      foreach (ObjectModel.Type referringType in session.Types)
        foreach (Field field in referringType.Fields) {
          ReferenceField referenceField = field as ReferenceField;
          if (referenceField == null || referenceField.AncestorField != null || referenceField.AutoFixupAction != AutoFixupAction.Clear ||
            !referenceField.ReferedObjectModelType.SourceType.IsInstanceOfType(this))
            continue;
          foreach (Culture culture in GetCultures(field, session)) {
            string column = referenceField.DatabaseRelationDescriptor.ViewColumnSets[culture].IdColumn.Name;
            foreach (DataObject referring in session.Query(referringType.SourceType,
              utils.QuoteIdentifier(referringType.Name, column) + " = ?", "", 0, key.ID))
              referring.SetProperty(field.Name, culture, null);
          }
        }
    }

    /// <summary>Locks the row of the instance until the end of the transaction.</summary>
    public void Lock(LockType lockType)
    {
      EnsureState();
      try {
        session.Persister.LockInstance(type, key, versionID, lockType);
      }
      catch (Exception e) {
        throw SubstituteException(e);
      }
    }

    /// <summary>
    /// Gives the driver's generic form of a provider exception (e.g. an update conflict), or the
    /// exception itself, keeping its stack.
    /// </summary>
    private Exception SubstituteException(Exception e)
    {
      Exception substitute = session.Domain.Utils.SubstituteException(e);
      if (substitute == e)
        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
      return substitute;
    }

    /// <summary>Inserts the row of a new instance with the default values of its fields.</summary>
    internal void Create()
    {
      Hashtable newValues = new Hashtable();
      ColumnValueDictionary columnValues = new ColumnValueDictionary();
      foreach (Field field in type.Fields) {
        if (field is KeyField)
          field.InternalValueToRecord(session, this, null, key, columnValues);
        else if (field.Name == "VersionID" && IsSystemField(field))
          field.InternalValueToRecord(session, this, null, 1, columnValues);
        else if (!IsSystemField(field) && !(field is ExternalField))
          foreach (Culture culture in GetCultures(field, session)) {
            object value = field.CreateDefaultInternalValue(culture, this);
            field.InternalValueToRecord(session, this, culture, value, columnValues);
            newValues[GetValueKey(field.Name, culture)] = value;
          }
      }
      session.Persister.InsertInstanceColumns(key, type, columnValues);
      values = newValues;
      versionID = 1;
      transactionContext = session.TransactionContext;
    }

    /// <summary>Reads the field values of the instance described by the <paramref name="info"/>.</summary>
    internal void Load(DataObjectInstantiationInfo info)
    {
      ArrayList columns = new ArrayList();
      foreach (object column in type.DatabaseRelationDescriptor.View.Columns)
        columns.Add(column);
      IDictionary record = session.Persister.FetchInstanceColumns(type, columns, key, info.VersionID, false);
      transactionContext = session.TransactionContext;
      removed = record == null;
      if (removed)
        return;
      Hashtable newValues = new Hashtable();
      foreach (Field field in type.Fields)
        if (!IsSystemField(field) && !(field is ExternalField))
          foreach (Culture culture in GetCultures(field, session))
            newValues[GetValueKey(field.Name, culture)] = field.InternalValueFromRecord(session, this, culture, record);
      values = newValues;
      versionID = info.VersionID;
    }

    /// <summary>Checks the stored version in a new transaction context; reads the instance again when it changed.</summary>
    internal void Revalidate()
    {
      DataObjectInstantiationInfo info = removed
        ? session.Persister.FetchDataObject(key)
        : session.Persister.FetchDataObjectIfVersionChanged(key, versionID);
      if (info != null && info.Exists) {
        Load(info);
        return;
      }
      removed = removed || info != null;
      transactionContext = session.TransactionContext;
    }

    private void EnsureState()
    {
      if (transactionContext != session.TransactionContext)
        Revalidate();
    }

    private Field GetField(string name)
    {
      EnsureState();
      return type.Fields[name];
    }

    /// <summary>
    /// Gets the stored value of the <paramref name="field"/>: a contained field's value is the member of its
    /// container's stored struct.
    /// </summary>
    private object GetMember(Field field, Culture culture)
    {
      if (field.IsRootField)
        return values[GetValueKey(field.Name, culture)];
      object container = GetMember(field.ContainerField, culture);
      return container.GetType().GetField(field.Name).GetValue(container);
    }

    /// <summary>
    /// Gets the value of the <paramref name="field"/>'s root field with the member that the field stands for set to
    /// <paramref name="value"/>, on copies of the stored structs.
    /// </summary>
    private object WithMember(Field field, Culture culture, object value)
    {
      if (field.IsRootField)
        return value;
      object container = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(GetMember(field.ContainerField, culture));
      container.GetType().GetField(field.Name).SetValue(container, value);
      return WithMember(field.ContainerField, culture, container);
    }

    private Culture GetCulture(Field field, Culture culture)
    {
      if (!field.Translatable)
        return null;
      return culture == null ? session.Domain.Configuration.Cultures.DefaultCulture : culture;
    }

    private static bool IsSystemField(Field field)
    {
      return field.DeclaredField.Type.SourceType == typeof(DataObject);
    }

    /// <summary>Gets the cultures a value of the <paramref name="field"/> is stored in (null alone when not translatable).</summary>
    internal static IEnumerable GetCultures(Field field, Session session)
    {
      return field.Translatable ? (IEnumerable)session.Domain.Configuration.Cultures : new Culture[] { null };
    }

    private static string GetValueKey(string name, Culture culture)
    {
      return culture == null ? name : name + "-" + culture.Name;
    }
  }
}

namespace DataObjects.NET
{
  using System;
  using System.Collections;
  using System.Data;
  using DataObjects.NET.Database;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// A unit of work with the stored instances of a <see cref="Domain"/>: its connection, transaction and cache.
  /// Changes of instances are written to the database at once; outside a transaction each write commits by itself.
  /// </summary>
  public class Session : IDisposable
  {

    private Domain domain;
    private IDbConnection realConnection;
    private Persister persister;
    private SessionCache cache;
    private TransactionContext transactionContext = new TransactionContext();

    /// <summary>The current transaction; null outside a transaction.</summary>
    internal TransactionState transaction;

    /// <summary>Gets the domain of the session.</summary>
    public Domain Domain
    {
      get { return domain; }
    }

    /// <summary>Gets the persistent types of the domain.</summary>
    public TypeCollection Types
    {
      get { return domain.Types; }
    }

    /// <summary>Gets the cache of the session.</summary>
    public SessionCache Cache
    {
      get { return cache; }
    }

    /// <summary>Gets the context of the current transaction; a new one starts with each transaction and after its end.</summary>
    public TransactionContext TransactionContext
    {
      get { return transactionContext; }
    }

    /// <summary>Gets the live connection of the session.</summary>
    internal IDbConnection InternalRealConnection
    {
      get { return realConnection; }
    }

    /// <summary>Gets the persister of the session.</summary>
    internal Persister Persister
    {
      get { return persister; }
    }

    /// <summary>Gets the instance with the <paramref name="key"/>; null when no such instance exists.</summary>
    public DataObject this[Key key]
    {
      get {
        DataObject dataObject = cache[key] as DataObject;
        if (dataObject != null) {
          if (dataObject.transactionContext != transactionContext)
            dataObject.Revalidate();
          return dataObject.removed ? null : dataObject;
        }
        DataObjectInstantiationInfo info = cache[key] as DataObjectInstantiationInfo;
        if (info == null || info.TransactionContext != transactionContext)
          info = persister.FetchDataObject(key);
        if (info == null || !info.Exists)
          return null;
        dataObject = Instantiate(FindType(info.Key.TypeID));
        dataObject.SetInternalKey(info.Key);
        dataObject.Load(info);
        cache[key] = dataObject;
        return dataObject.removed ? null : dataObject;
      }
    }

    /// <summary>
    /// Creates a new instance of the persistent <paramref name="type"/> and inserts its row.
    /// </summary>
    public DataObject CreateObject(System.Type type)
    {
      ObjectModel.Type objectModelType = Types[type];
      long id = Convert.ToInt64(persister.GenerateUniqueIdentifier(domain.DatabaseModel.DataObjectIdGenerator));
      DataObject dataObject = Instantiate(objectModelType);
      dataObject.SetInternalKey(new Key(id, objectModelType.ID));
      dataObject.Create();
      cache[dataObject.Key] = dataObject;
      return dataObject;
    }

    /// <summary>
    /// Gets the instances of the persistent <paramref name="type"/> whose row in the type's view (alias: the type name)
    /// matches the SQL <paramref name="sqlCondition"/>, in the <paramref name="sqlOrderBy"/> order; when
    /// <paramref name="top"/> &gt; 0, only the first <paramref name="top"/> ones. "" means no condition / order.
    /// </summary>
    public DataObject[] Query(System.Type type, string sqlCondition, string sqlOrderBy, long top)
    {
      return Query(type, sqlCondition, sqlOrderBy, top, new object[0]);
    }

    /// <summary>Gets the instances as <see cref="Query(System.Type, string, string, long)"/> does; the
    /// <paramref name="parameterValues"/> are the values of the "?" parameters of the condition, in their order.</summary>
    internal DataObject[] Query(System.Type type, string sqlCondition, string sqlOrderBy, long top, params object[] parameterValues)
    {
      ObjectModel.Type objectModelType = Types[type];
      bool isDistinct = false;
      FullText.FtsResult ftsResult = null;
      ArrayList result = new ArrayList();
      using (IDbCommand command = domain.InternalDriver.CreateCommand(realConnection)) {
        if (transaction != null)
          command.Transaction = transaction.realTransaction;
        command.CommandText = persister.BuildQueryCommandText(objectModelType, false, false, objectModelType.Name,
          QueryOptions.Default, top, new JoinTranslationResult(""), sqlCondition, null, "",
          sqlOrderBy, ref isDistinct, ref ftsResult);
        foreach (object value in parameterValues) {
          IDbDataParameter parameter = command.CreateParameter();
          parameter.Value = value;
          command.Parameters.Add(parameter);
        }
        foreach (DataObjectIdentificationInfo info in persister.ExecuteAndFetchDataObjects(command, top)) {
          DataObject dataObject = this[info.Key];
          if (dataObject != null)
            result.Add(dataObject);
        }
      }
      return (DataObject[])result.ToArray(typeof(DataObject));
    }

    /// <summary>Begins a transaction with the <paramref name="isolationLevel"/>.</summary>
    public void BeginTransaction(IsolationLevel isolationLevel)
    {
      IDbTransaction realTransaction = persister.BeginTransaction(isolationLevel);
      transaction = new TransactionState(realTransaction);
      persister.SetTransaction(realTransaction);
      transactionContext = new TransactionContext();
    }

    /// <summary>Commits the current transaction.</summary>
    public void Commit()
    {
      transaction.realTransaction.Commit();
      EndTransaction();
    }

    /// <summary>Rolls the current transaction back; instances are read again on their next use.</summary>
    public void Rollback()
    {
      transaction.realTransaction.Rollback();
      EndTransaction();
    }

    /// <summary>Creates the savepoint <paramref name="name"/> (a database identifier) in the current transaction.</summary>
    public void CreateSavepoint(string name)
    {
      persister.CreateSavepoint(name);
    }

    /// <summary>Rolls the current transaction back to the savepoint; instances are read again on their next use.</summary>
    public void RollbackToSavepoint(string name)
    {
      persister.RollbackToSavepoint(name);
      transactionContext = new TransactionContext();
    }

    /// <summary>Rolls back an open transaction and closes the connection.</summary>
    public void Dispose()
    {
      if (transaction != null)
        Rollback();
      realConnection.Close();
    }

    private void EndTransaction()
    {
      transaction = null;
      persister.SetTransaction(null);
      transactionContext = new TransactionContext();
    }

    /// <summary>Gets the persistent type with the <paramref name="typeId"/>.</summary>
    private ObjectModel.Type FindType(int typeId)
    {
      foreach (ObjectModel.Type type in Types)
        if (type.ID == typeId)
          return type;
      return null;
    }

    /// <summary>
    /// Creates an unattached instance of the type (its persistent properties call GetProperty/SetProperty).
    /// </summary>
    private DataObject Instantiate(ObjectModel.Type type)
    {
      DataObject dataObject = (DataObject)Activator.CreateInstance(type.SourceType, true);
      dataObject.session = this;
      dataObject.type = type;
      return dataObject;
    }

    internal Session(Domain domain)
    {
      this.domain = domain;
      cache = new SessionCache(domain.GlobalCache);
      realConnection = domain.InternalDriver.OpenConnection();
      persister = domain.InternalDriver.CreatePersister(this);
    }
  }

  /// <summary>
  /// State of a transaction of a <see cref="Session"/>.
  /// </summary>
  internal class TransactionState
  {
    /// <summary>The transaction of the connection.</summary>
    internal IDbTransaction realTransaction;

    internal TransactionState(IDbTransaction realTransaction)
    {
      this.realTransaction = realTransaction;
    }
  }
}

namespace DataObjects.NET
{
  using System;
  using System.Data;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// A unit of work with the stored instances of a <see cref="Domain"/>: its connection, transaction and cache.
  /// </summary>
  public class Session
  {
    private Domain domain;
    private IDbConnection realConnection;
    private SessionCache cache;
    private TransactionContext transactionContext;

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

    /// <summary>Gets the context of the current transaction.</summary>
    public TransactionContext TransactionContext
    {
      get { return transactionContext; }
    }

    /// <summary>Gets the live connection of the session.</summary>
    internal IDbConnection InternalRealConnection
    {
      get { return realConnection; }
    }

    /// <summary>Gets the instance with the <paramref name="key"/>; null when the session holds none.</summary>
    public DataObject this[Key key]
    {
      get { return cache[key] as DataObject; }
    }

    internal Session(Domain domain)
    {
      if (domain == null)
        throw new ArgumentNullException("domain");
      this.domain = domain;
      cache = new SessionCache(domain.GlobalCache);
    }
  }

  /// <summary>
  /// State of a transaction of a <see cref="Session"/>.
  /// </summary>
  internal class TransactionState
  {
    /// <summary>The transaction of the connection.</summary>
    internal IDbTransaction realTransaction;
  }
}

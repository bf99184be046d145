namespace DataObjects.NET
{
  using System;
  using System.Collections;

  /// <summary>
  /// The instances (<see cref="DataObject"/>s) and instantiation infos a <see cref="Session"/> holds by <see cref="Key"/>.
  /// </summary>
  public class SessionCache
  {
    private Hashtable items = new Hashtable();
    private GlobalCache globalCache;

    /// <summary>Gets or sets the cached entry of the key; null when there is none.</summary>
    public object this[Key key]
    {
      get { return items[key]; }
      set { items[key] = value; }
    }

    /// <summary>Gets the domain-wide cache.</summary>
    public GlobalCache GlobalCache
    {
      get { return globalCache; }
    }

    /// <summary>
    /// Returns the cached <see cref="DataObject"/> or <see cref="DataObjectIdentificationInfo"/> of the key;
    /// null when nothing is cached or a cached instantiation info has another version.
    /// </summary>
    public object IsObjectCached(Key key, int versionId, TransactionContext transactionContext)
    {
      object result = items[key];
      DataObjectInstantiationInfo info = result as DataObjectInstantiationInfo;
      if (info != null && info.VersionID != versionId)
        return null;
      return result;
    }

    internal SessionCache(GlobalCache globalCache)
    {
      this.globalCache = globalCache;
    }
  }

  /// <summary>
  /// Instantiation infos shared by the sessions of a <see cref="Domain"/>.
  /// </summary>
  public class GlobalCache
  {
    private Hashtable items = Hashtable.Synchronized(new Hashtable());

    /// <summary>Gets or sets the cached entry of the key; null when there is none.</summary>
    public object this[Key key]
    {
      get { return items[key]; }
      set { items[key] = value; }
    }
  }
}

namespace DataObjects.NET
{
  /// <summary>
  /// The system data of a stored instance that is needed to instantiate it. An info made by the
  /// parameterless constructor tells that the instance does not exist.
  /// </summary>
  public class DataObjectInstantiationInfo : DataObjectIdentificationInfo
  {
    private bool exists;
    private int versionID;
    private TransactionContext transactionContext;

    /// <summary>Gets whether the instance exists.</summary>
    public bool Exists
    {
      get { return exists; }
    }

    /// <summary>Gets the version id of the instance.</summary>
    public int VersionID
    {
      get { return versionID; }
    }

    /// <summary>Gets the transaction context the data was read in.</summary>
    public TransactionContext TransactionContext
    {
      get { return transactionContext; }
    }

    public DataObjectInstantiationInfo()
      : base(Key.Empty, null)
    {}

    public DataObjectInstantiationInfo(long id, int typeId, int versionId, byte[] permissions, byte[] fastLoadData, TransactionContext transactionContext)
      : base(new Key(id, typeId), null)
    {
      exists = true;
      versionID = versionId;
      this.transactionContext = transactionContext;
    }
  }
}

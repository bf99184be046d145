namespace DataObjects.NET
{
  using System;

  /// <summary>
  /// The system data of a stored instance that is needed to instantiate it. An info made by the
  /// parameterless constructor tells that the instance does not exist.
  /// </summary>
  public class DataObjectInstantiationInfo : DataObjectIdentificationInfo
  {
    private bool exists;
    private int versionID;
    private byte[] permissions;
    private byte[] fastLoadData;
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

    /// <summary>Gets the stored permissions data.</summary>
    public byte[] Permissions
    {
      get { return permissions; }
    }

    /// <summary>Gets the stored fast-load data.</summary>
    public byte[] FastLoadData
    {
      get { return fastLoadData; }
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
      this.permissions = permissions;
      this.fastLoadData = fastLoadData;
      this.transactionContext = transactionContext;
    }
  }
}

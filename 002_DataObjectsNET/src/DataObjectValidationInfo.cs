namespace DataObjects.NET
{
  using System;

  /// <summary>
  /// Tells that a stored instance exists with the given version; built when a query returns only the
  /// id and the version of the instance.
  /// </summary>
  public class DataObjectValidationInfo : DataObjectIdentificationInfo
  {
    private int versionID;
    private TransactionContext transactionContext;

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

    public DataObjectValidationInfo(long id, int versionId, TransactionContext transactionContext)
      : base(new Key(id), null)
    {
      versionID = versionId;
      this.transactionContext = transactionContext;
    }
  }
}

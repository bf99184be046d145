namespace DataObjects.NET
{
  /// <summary>
  /// Tells that a stored instance exists; built when a query returns only the id and the version of the instance.
  /// </summary>
  public class DataObjectValidationInfo : DataObjectIdentificationInfo
  {
    public DataObjectValidationInfo(long id, int versionId, TransactionContext transactionContext)
      : base(new Key(id), null)
    {}
  }
}

namespace DataObjects.NET
{
  /// <summary>
  /// Identifies the transaction in which data was read, so cached data can be checked for validity.
  /// </summary>
  public class TransactionContext
  {
  }
}

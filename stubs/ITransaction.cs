// Stand-in for System.EnterpriseServices.ITransaction (Windows COM+), which does not exist on .NET 10.
// Database/Persister.cs names it only as a parameter type; nothing here enlists in a distributed transaction.
namespace System.EnterpriseServices
{
  /// <summary>
  /// Stand-in for the COM+ transaction interface (type only).
  /// </summary>
  public interface ITransaction
  {
  }
}

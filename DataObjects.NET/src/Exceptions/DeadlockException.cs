namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown when the database reports a deadlock or update conflict.
  /// </summary>
  [Serializable]
  public class DeadlockException : PersisterException
  {
    public DeadlockException(Exception innerException): base("Deadlock detected.", innerException) {}
  }
}

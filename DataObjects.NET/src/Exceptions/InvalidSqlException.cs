namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown on invalid SQL given to a query.
  /// </summary>
  [Serializable]
  public class InvalidSqlException : PersisterException
  {
    public InvalidSqlException(string message): base(message) {}
  }
}

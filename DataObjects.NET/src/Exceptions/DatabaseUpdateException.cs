namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown when the database schema cannot be updated.
  /// </summary>
  [Serializable]
  public class DatabaseUpdateException : DataObjectsDotNetException
  {
    public DatabaseUpdateException(string message): base(message) {}
    public DatabaseUpdateException(string message, Exception innerException): base(message, innerException) {}
  }
}

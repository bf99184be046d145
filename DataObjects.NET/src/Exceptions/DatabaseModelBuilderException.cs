namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown when the database model of a domain cannot be built.
  /// </summary>
  [Serializable]
  public class DatabaseModelBuilderException : DataObjectsDotNetException
  {
    public DatabaseModelBuilderException(string message): base(message) {}
    public DatabaseModelBuilderException(string message, Exception innerException): base(message, innerException) {}
  }
}

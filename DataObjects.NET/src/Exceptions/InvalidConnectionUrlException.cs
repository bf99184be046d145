namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown when a connection URL cannot be parsed.
  /// </summary>
  [Serializable]
  public class InvalidConnectionUrlException : DataObjectsDotNetException
  {
    public InvalidConnectionUrlException(string message): base(message) {}
  }
}

namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Base class for the exceptions of the library.
  /// </summary>
  [Serializable]
  public class DataObjectsDotNetException : Exception
  {
    public DataObjectsDotNetException(string message): base(message) {}
    public DataObjectsDotNetException(string message, Exception innerException): base(message, innerException) {}
  }
}

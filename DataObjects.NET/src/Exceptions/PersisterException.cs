namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown by a persister on a storage error.
  /// </summary>
  [Serializable]
  public class PersisterException : DataObjectsDotNetException
  {
    public PersisterException(string message): base(message) {}
    public PersisterException(string message, Exception innerException): base(message, innerException) {}
  }
}

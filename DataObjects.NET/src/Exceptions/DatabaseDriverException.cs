namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown by a database driver.
  /// </summary>
  [Serializable]
  public class DatabaseDriverException : DataObjectsDotNetException
  {
    public DatabaseDriverException(string message): base(message) {}
  }
}

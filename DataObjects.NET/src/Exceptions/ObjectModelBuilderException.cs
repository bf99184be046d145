namespace DataObjects.NET.Exceptions
{
  using System;

  /// <summary>
  /// Thrown when the object model of a domain cannot be built.
  /// </summary>
  [Serializable]
  public class ObjectModelBuilderException : DataObjectsDotNetException
  {
    public ObjectModelBuilderException(string message): base(message) {}
  }
}

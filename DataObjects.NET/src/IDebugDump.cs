namespace DataObjects.NET
{
  using System.IO;

  /// <summary>
  /// Implemented by classes that can write their state to a debug dump.
  /// </summary>
  public interface IDebugDump
  {
    /// <summary>Outputs the instance to the specified <see cref="TextWriter"/>.</summary>
    /// <param name="output">The output.</param>
    /// <param name="indent">The indent.</param>
    void Dump(TextWriter output, string indent);
  }
}

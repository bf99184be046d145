using System;
using System.IO;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// The ordered columns of an <see cref="Index"/> or a <see cref="Constraint"/>; the dump lists their names in order.
  /// </summary>
  [Serializable]
  public sealed class IndexColumnCollection : ColumnCollection
  {
    /// <summary>
    /// Dumps the column names in their order.
    /// </summary>
    public override void DumpMembers(TextWriter output, string indent)
    {
      foreach (Column column in InnerList)
        output.WriteLine(indent + column.Name);
    }
  }
}

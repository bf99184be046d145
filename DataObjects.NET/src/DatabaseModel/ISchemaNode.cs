using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A schema object that SQL text can name: a <see cref="Table"/> or a <see cref="View"/>.
  /// </summary>
  public interface ISchemaNode
  {
    /// <summary>
    /// Gets the name of the node.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the quoted name with its qualifiers, ready to be put into SQL text.
    /// </summary>
    string FullQuotedName { get; }
  }
}

using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// A named model node; <see cref="DataObjects.NET.Database.NamingManager"/> renames nodes through it.
  /// </summary>
  public interface INode
  {
    /// <summary>
    /// Gets or sets the name of the node.
    /// </summary>
    string Name { get; set; }
  }
}

using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// The schemas of a <see cref="Catalog"/>.
  /// </summary>
  [Serializable]
  public sealed class SchemaCollection : MarshalByRefLockableCollectionBase
  {
    internal int Add(Schema schema)
    {
      return List.Add(schema);
    }

    /// <summary>
    /// Tells whether the collection holds the schema.
    /// </summary>
    public bool Contains(Schema schema)
    {
      return List.Contains(schema);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SchemaCollection"/> class.
    /// </summary>
    /// <param name="catalog">Catalog the collection belongs to.</param>
    public SchemaCollection(Catalog catalog)
    {
    }
  }
}

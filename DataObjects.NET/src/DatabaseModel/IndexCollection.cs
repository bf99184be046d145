using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// The indexes of a <see cref="Table"/>.
  /// </summary>
  [Serializable]
  public sealed class IndexCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the index with the specified name, or null.
    /// </summary>
    public Index this[string name] {
      get {
        foreach (Index index in InnerList)
          if (index.Name==name)
            return index;
        return null;
      }
    }

    /// <summary>
    /// Gets the primary index, or null.
    /// </summary>
    public Index PrimaryIndex {
      get {
        foreach (Index index in InnerList)
          if (index.Primary)
            return index;
        return null;
      }
    }

    /// <summary>
    /// Gets the clustered index, or null.
    /// </summary>
    public Index ClusteredIndex {
      get {
        foreach (Index index in InnerList)
          if (index.Clustered)
            return index;
        return null;
      }
    }

    /// <summary>
    /// Gets the full-text index, or null.
    /// </summary>
    public Index FullTextIndex {
      get {
        foreach (Index index in InnerList)
          if (index.FullText)
            return index;
        return null;
      }
    }

    /// <summary>
    /// Gets the key index of the full-text index, or null.
    /// </summary>
    public Index FullTextBaseIndex {
      get {
        foreach (Index index in InnerList)
          if (index.FullTextBase)
            return index;
        return null;
      }
    }

    /// <summary>
    /// Adds an index.
    /// </summary>
    public int Add(Index index)
    {
      return List.Add(index);
    }
  }
}

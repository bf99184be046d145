using System;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// The <see cref="FieldViewColumnSet"/>s of the fields contained in a <see cref="StructFieldViewColumnSet"/>.
  /// </summary>
  [Serializable]
  public sealed class ContainedViewColumnSetCollection : MarshalByRefCollectionBase
  {
    /// <summary>
    /// Adds the set of a contained field.
    /// </summary>
    /// <param name="columnSet">The <see cref="FieldViewColumnSet"/> to add.</param>
    /// <returns>The index at which the set has been added.</returns>
    public int Add(FieldViewColumnSet columnSet)
    {
      return List.Add(columnSet);
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="owner">The struct set containing this collection.</param>
    public ContainedViewColumnSetCollection(StructFieldViewColumnSet owner)
    {
    }
  }
}

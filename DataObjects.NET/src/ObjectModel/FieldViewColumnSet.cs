using System;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Base of the sets of view columns that show a <see cref="Field"/>.
  /// </summary>
  [Serializable]
  public abstract class FieldViewColumnSet : ColumnSetBase
  {
    internal override ColumnSetCollectionBase GetCollection(FieldRelationDescriptor descriptor)
    {
      return descriptor.ViewColumnSets;
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="culture">The <see cref="Culture"/> of the set.</param>
    protected FieldViewColumnSet(Culture culture)
      : base(culture)
    {
    }
  }
}

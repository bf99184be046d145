using System;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Base of the sets of table columns that store a <see cref="Field"/>.
  /// </summary>
  [Serializable]
  public abstract class FieldColumnSet : ColumnSetBase, ICloneable
  {
    internal override ColumnSetCollectionBase GetCollection(FieldRelationDescriptor descriptor)
    {
      return descriptor.ColumnSets;
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    public abstract object Clone();

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="culture">The <see cref="Culture"/> of the set.</param>
    protected FieldColumnSet(Culture culture)
      : base(culture)
    {
    }

    /// <summary>
    /// Copy constructor: copies the culture; the copy belongs to no descriptor.
    /// </summary>
    /// <param name="source">The set being cloned.</param>
    protected FieldColumnSet(FieldColumnSet source)
      : base(source.Culture)
    {
    }
  }
}

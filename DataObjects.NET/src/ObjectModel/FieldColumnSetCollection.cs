using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Base of the typed collections of <see cref="FieldColumnSet"/> instances.
  /// </summary>
  [Serializable]
  public abstract class FieldColumnSetCollection : ColumnSetCollectionBase
  {
    /// <summary>
    /// Gets the <see cref="FieldColumnSet"/> at a specified offset in the collection.
    /// </summary>
    public FieldColumnSet this[int index] {
      get { return (FieldColumnSet) InnerList[index]; }
    }

    /// <summary>
    /// Gets the <see cref="FieldColumnSet"/> by culture.
    /// </summary>
    public FieldColumnSet this[Culture culture] {
      get { return (FieldColumnSet) FindByCulture(culture); }
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="databaseRelationDescriptor">The owning relation descriptor.</param>
    protected FieldColumnSetCollection(FieldRelationDescriptor databaseRelationDescriptor)
      : base(databaseRelationDescriptor)
    {
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    protected FieldColumnSetCollection(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}

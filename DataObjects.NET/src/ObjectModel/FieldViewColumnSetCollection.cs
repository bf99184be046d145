using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Base of the typed collections of <see cref="FieldViewColumnSet"/> instances.
  /// </summary>
  [Serializable]
  public abstract class FieldViewColumnSetCollection : ColumnSetCollectionBase
  {
    /// <summary>
    /// Gets the <see cref="FieldViewColumnSet"/> at a specified offset in the collection.
    /// </summary>
    public FieldViewColumnSet this[int index] {
      get { return (FieldViewColumnSet) InnerList[index]; }
    }

    /// <summary>
    /// Gets the <see cref="FieldViewColumnSet"/> by culture.
    /// </summary>
    public FieldViewColumnSet this[Culture culture] {
      get { return (FieldViewColumnSet) FindByCulture(culture); }
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="databaseRelationDescriptor">The owning relation descriptor.</param>
    protected FieldViewColumnSetCollection(FieldRelationDescriptor databaseRelationDescriptor)
      : base(databaseRelationDescriptor)
    {
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    protected FieldViewColumnSetCollection(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}

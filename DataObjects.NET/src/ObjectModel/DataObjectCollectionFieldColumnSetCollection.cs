namespace DataObjects.NET.ObjectModel
{
  using System;

  /// <summary>
  /// A typed collection of the <see cref="DataObjectCollectionFieldColumnSet"/> instances.
  /// </summary>
  [Serializable]
  public sealed class DataObjectCollectionFieldColumnSetCollection 
    : FieldColumnSetCollection
  {
    /// <summary>
    /// Gets the <see cref="DataObjectCollectionFieldColumnSet"/> by culture.
    /// </summary>
    /// <param name="culture">The <see cref="Culture"/> of column set to find.</param>
    public new DataObjectCollectionFieldColumnSet this[Culture culture]
    {
      get {return (DataObjectCollectionFieldColumnSet) FindByCulture(culture);}
    }

    /// <summary>
    /// Adds the specified culture to the collection.
    /// </summary>
    /// <param name="columnSet">The <see cref="DataObjectCollectionFieldColumnSet"/> to add.</param>
    /// <returns>The index at which the value has been added.</returns>
    public int Add(DataObjectCollectionFieldColumnSet columnSet)
    {
      return base.Add(columnSet);
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="databaseRelationDescriptor">The owning relation descriptor.</param>
    public DataObjectCollectionFieldColumnSetCollection(DataObjectCollectionFieldRelationDescriptor databaseRelationDescriptor)
      : base(databaseRelationDescriptor)
    {
    }
  }
}

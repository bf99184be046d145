namespace DataObjects.NET.ObjectModel
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// A typed collection of the <see cref="DataObjectCollectionFieldColumnSet"/> instances.
  /// </summary>
  [Serializable]
  public sealed class DataObjectCollectionFieldColumnSetCollection 
    : FieldColumnSetCollection
  {
    /// <summary>
    /// Gets <see cref="DataObjectCollectionFieldRelationDescriptor"/>, that contain this instance.
    /// </summary>
    public new DataObjectCollectionFieldRelationDescriptor DatabaseRelationDescriptor {
      get { return (DataObjectCollectionFieldRelationDescriptor) ((ColumnSetCollectionBase) this).DatabaseRelationDescriptor; }
    }

    /// <summary>
    /// Gets or sets the <see cref="DataObjectCollectionFieldColumnSet"/> at a specified offset in the collection.
    /// </summary>
    /// <param name="index">An offset within the collection.</param>
    public new DataObjectCollectionFieldColumnSet this[int index] {
      get {return (DataObjectCollectionFieldColumnSet) InnerList[index];}
      set {List[index] = value;}
    }

    /// <summary>
    /// Gets or sets the <see cref="DataObjectCollectionFieldColumnSet"/> by culture.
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
    /// Inserts the specified culture at the specified index.
    /// </summary>
    /// <param name="offset">The position where the <see cref="DataObjectCollectionFieldColumnSet"/> to be inserted.</param>
    /// <param name="columnSet">The column set to insert.</param>
    public void Insert(int offset, DataObjectCollectionFieldColumnSet columnSet)
    {
      base.Insert(offset, columnSet);
    }

    /// <summary>
    /// Removes the specified column set from the collection.
    /// </summary>
    /// <param name="columnSet">The <see cref="DataObjectCollectionFieldColumnSet"/> to remove.</param>
    public void Remove(DataObjectCollectionFieldColumnSet columnSet) 
    {
      List.Remove(columnSet);
    }

    /// <summary>
    /// Invoked before value addition; checks its type.
    /// </summary>
    /// <param name="value">Value to validate.</param>
    protected override void OnValidate(object value)
    {
      base.OnValidate(value);
      if(!(value is DataObjectCollectionFieldColumnSet))
        throw new System.ArgumentException("The specified value is not a DataObjectCollectionFieldColumnSet instance."); 
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="databaseRelationDescriptor">The owning relation descriptor.</param>
    public DataObjectCollectionFieldColumnSetCollection(DataObjectCollectionFieldRelationDescriptor databaseRelationDescriptor)
      : base(databaseRelationDescriptor)
    {
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> holding serialized data associated with this column set collection.</param>
    /// <param name="context">The <see cref="StreamingContext"/> structure containing source and destination of the serialized stream associated with this column set collection.</param>
    private DataObjectCollectionFieldColumnSetCollection(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}

namespace DataObjects.NET.ObjectModel
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// A typed collection of the <see cref="DataObjectCollectionFieldViewColumnSet"/> instances.
  /// </summary>
  /// 
  [Serializable]
  public sealed class DataObjectCollectionFieldViewColumnSetCollection 
    : FieldViewColumnSetCollection
  {
    // Properties

    /// <summary>
    /// Gets <see cref="DataObjectCollectionFieldRelationDescriptor"/>, that contain this instance.
    /// </summary>
    public new DataObjectCollectionFieldRelationDescriptor DatabaseRelationDescriptor {
      // The cast relies on the public constructor, which accepts only a
      // DataObjectCollectionFieldRelationDescriptor.
      get { return (DataObjectCollectionFieldRelationDescriptor) ((ColumnSetCollectionBase) this).DatabaseRelationDescriptor; }
    }

    /// <summary>
    /// Gets or sets the <see cref="DataObjectCollectionFieldViewColumnSet"/> at a specified offset in the collection.
    /// </summary>
    /// <param name="index">An offset within the collection.</param>
    public new DataObjectCollectionFieldViewColumnSet this[int index] {
      // Reading through InnerList skips the collection hooks. Writing through List runs
      // OnValidate, so only instances of this column set type can be stored.
      get {return (DataObjectCollectionFieldViewColumnSet) InnerList[index];}
      set {List[index] = value;}
    }

    /// <summary>
    /// Gets or sets the <see cref="DataObjectCollectionFieldViewColumnSet"/> by culture.
    /// </summary>
    /// <param name="culture">The <see cref="Culture"/> of column set to find.</param>
    public new DataObjectCollectionFieldViewColumnSet this[Culture culture]
    {
      // The lookup is done by the base FindByCulture. The cast holds because OnValidate admits no
      // other type.
      get {return (DataObjectCollectionFieldViewColumnSet) FindByCulture(culture);}
    }


    // Methods

    /// <summary>
    /// Adds the specified culture to the collection.
    /// </summary>
    /// <param name="columnSet">The <see cref="DataObjectCollectionFieldViewColumnSet"/> to add.</param>
    /// <returns>The index at which the value has been added.</returns>
    public int Add(DataObjectCollectionFieldViewColumnSet columnSet)
    {
      // Type-safe overload. The base Add still runs OnValidate through the collection hooks.
      return base.Add(columnSet);
    }

    /// <summary>
    /// Inserts the specified culture at the specified index.
    /// </summary>
    /// <param name="offset">The position where the <see cref="DataObjectCollectionFieldViewColumnSet"/> to be inserted.</param>
    /// <param name="columnSet">The column set to insert.</param>
    public void Insert(int offset, DataObjectCollectionFieldViewColumnSet columnSet)
    {
      base.Insert(offset, columnSet);
    }

    /// <summary>
    /// Removes the specified column set from the collection.
    /// </summary>
    /// <param name="columnSet">The <see cref="DataObjectCollectionFieldViewColumnSet"/> to remove.</param>
    public void Remove(DataObjectCollectionFieldViewColumnSet columnSet) 
    {
      // Removal goes through List, so the collection's removal hooks run.
      List.Remove(columnSet);
    }

    /// <summary>
    /// Invoked before value addition; checks its type.
    /// </summary>
    /// <param name="value">Value to validate.</param>
    protected override void OnValidate(object value)
    {
      // Base validation runs first. The type check then rejects every other column set kind, and
      // null as well, because "is" is false for null.
      base.OnValidate(value);
      if(!(value is DataObjectCollectionFieldViewColumnSet))
        throw new System.ArgumentException("The specified value is not a DataObjectCollectionFieldViewColumnSet instance."); 
    }


    // Constructors

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="databaseRelationDescriptor">The owning relation descriptor.</param>
    public DataObjectCollectionFieldViewColumnSetCollection(DataObjectCollectionFieldRelationDescriptor databaseRelationDescriptor)
      : base(databaseRelationDescriptor)
    {
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> holding serialized data associated with this column set collection.</param>
    /// <param name="context">The <see cref="StreamingContext"/> structure containing source and destination of the serialized stream associated with this column set collection.</param>
    private DataObjectCollectionFieldViewColumnSetCollection(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}

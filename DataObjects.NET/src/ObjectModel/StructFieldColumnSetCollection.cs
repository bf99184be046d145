using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// <see cref="StructFieldColumnSet"/> collection that belongs to some 
  /// <see cref="StructFieldRelationDescriptor"/>.
  /// </summary>
  [Serializable]
  public sealed class StructFieldColumnSetCollection : FieldColumnSetCollection
  {
    #region Properties

    /// <summary>
    /// Gets the <see cref="StructFieldRelationDescriptor"/> to which
    /// this collection belongs.
    /// </summary>
    public new StructFieldRelationDescriptor DatabaseRelationDescriptor {
      get { return (StructFieldRelationDescriptor)((ColumnSetCollectionBase)this).DatabaseRelationDescriptor; }
    }

    /// <summary>
    /// Gets item from collection stored at the specified <see cref="index"/>.
    /// </summary>
    /// <param name="index">Position to store item at.</param>        
	public new StructFieldColumnSet this[int index] {
      get { return (StructFieldColumnSet)InnerList[index]; }
      set { List[index] = value; }
    }

    /// <summary>
    /// Gets item from collection defined by specified <paramref name="culture"/>.
    /// </summary>
    /// <param name="culture">Desired item's culture.</param>        
	public new StructFieldColumnSet this[Culture culture] {
      get { return (StructFieldColumnSet)FindByCulture(culture); }
    }
    #endregion

    #region Non-standard Add, Insert and Remove methdos 'cause it needs strongly typed parameters

    /// <summary>
    /// Adds the specified <see cref="StructFieldColumnSet"/> object to the collection's end.
    /// </summary>
    /// <param name="columnSet">A <see cref="StructFieldColumnSet"/> to add.</param>
    /// <returns>
    /// The index of the added <see cref="StructFieldColumnSet"/>.
    /// </returns>
    public int Add(StructFieldColumnSet columnSet)
    {
      return base.Add(columnSet);
    }

    /// <summary>
    /// Adds the specified <see cref="StructFieldColumnSet"/> object to the collection 
    /// at the specified index.
    /// </summary>
    /// <param name="offset">The zero-based index to add the given <see cref="StructFieldColumnSet"/> at.</param>
    /// <param name="columnSet">The <see cref="StructFieldColumnSet"/> to insert.</param>
    public void Insert(int offset, StructFieldColumnSet columnSet)
    {
      base.Insert(offset, columnSet);
    }

    /// <summary>
    /// Removes the <see cref="StructFieldColumnSet"/> object from the collection.
    /// </summary>
    /// <param name="columnSet">The <see cref="StructFieldColumnSet"/> to remove from the collection.</param>
    public void Remove(StructFieldColumnSet columnSet)
    {
      base.Remove(columnSet);
    }

    #endregion

    /// <summary>
    /// Verifies if the specified value is of suitable type (<see cref="StructFieldColumnSet"/>) 
    /// and throws exception, if it's not.
    /// </summary>
    protected override void OnValidate(object value)
    {
      base.OnValidate(value);
      if (!(value is StructFieldColumnSet))
        throw new ArgumentException("The specified value is not a StructFieldColumnSet instance.");
    }

    #region Constructors, initializers, deserialization based on IDeserializationCallback and ISerializable

    /// <summary>
    /// Initializes a new instance of <see cref="StructFieldColumnSetCollection"/> 
    /// class that will belong to the specified <see cref="StructFieldRelationDescriptor"/>.
    /// </summary>
    public StructFieldColumnSetCollection(StructFieldRelationDescriptor databaseRelationDescriptor)
      : base(databaseRelationDescriptor)
    {
    }

    private StructFieldColumnSetCollection(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    #endregion
  }
}

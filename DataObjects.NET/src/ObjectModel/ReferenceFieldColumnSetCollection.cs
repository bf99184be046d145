using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// <see cref="ReferenceFieldColumnSet"/> collection that belongs to some 
  /// <see cref="ReferenceFieldRelationDescriptor"/>.
  /// </summary>
  [Serializable]
  public sealed class ReferenceFieldColumnSetCollection : FieldColumnSetCollection
  {
    #region Properties

    /// <summary>
    /// Gets the <see cref="ReferenceFieldRelationDescriptor"/> to which
    /// this collection belongs.
    /// </summary>
    public new ReferenceFieldRelationDescriptor DatabaseRelationDescriptor {
      get { return (ReferenceFieldRelationDescriptor)((ColumnSetCollectionBase)this).DatabaseRelationDescriptor; }
    }

    /// <summary>
    /// Gets item from collection stored at the specified <see cref="index"/>.
    /// </summary>
    /// <param name="index">Position to store item at.</param>        
	public new ReferenceFieldColumnSet this[int index] {
      get { return (ReferenceFieldColumnSet)InnerList[index]; }
      set { List[index] = value; }
    }

    /// <summary>
    /// Gets item from collection defined by specified <paramref name="culture"/>.
    /// </summary>
    /// <param name="culture">Desired item's culture.</param>        
	public new ReferenceFieldColumnSet this[Culture culture] {
      get { return (ReferenceFieldColumnSet)FindByCulture(culture); }
    }
    #endregion

    #region Non-standard Add, Insert and Remove methdos 'cause it needs strongly typed parameters

    /// <summary>
    /// Adds the specified <see cref="ReferenceFieldColumnSet"/> object to the collection's end.
    /// </summary>
    /// <param name="columnSet">A <see cref="ReferenceFieldColumnSet"/> to add.</param>
    /// <returns>
    /// The index of the added <see cref="ReferenceFieldColumnSet"/>.
    /// </returns>
    public int Add(ReferenceFieldColumnSet columnSet)
    {
      return base.Add(columnSet);
    }

    /// <summary>
    /// Adds the specified <see cref="ReferenceFieldColumnSet"/> object to the collection 
    /// at the specified index.
    /// </summary>
    /// <param name="offset">The zero-based index to add the given <see cref="ReferenceFieldColumnSet"/> at.</param>
    /// <param name="columnSet">The <see cref="ReferenceFieldColumnSet"/> to insert.</param>
    public void Insert(int offset, ReferenceFieldColumnSet columnSet)
    {
      base.Insert(offset, columnSet);
    }

    /// <summary>
    /// Removes the <see cref="ReferenceFieldColumnSet"/> object from the collection.
    /// </summary>
    /// <param name="columnSet">The <see cref="ReferenceFieldColumnSet"/> to remove from the collection.</param>
    public void Remove(ReferenceFieldColumnSet columnSet)
    {
      base.Remove(columnSet);
    }

    #endregion

    /// <summary>
    /// Verifies if the specified value is of suitable type (<see cref="ReferenceFieldColumnSet"/>) 
    /// and throws exception, if it's not.
    /// </summary>
    protected override void OnValidate(object value)
    {
      base.OnValidate(value);
      if (!(value is ReferenceFieldColumnSet))
        throw new ArgumentException("The specified value is not a ReferenceFieldColumnSet instance.");
    }

    #region Constructors, initializers, deserialization based on IDeserializationCallback and ISerializable

    /// <summary>
    /// Initializes a new instance of <see cref="ReferenceFieldColumnSetCollection"/> 
    /// class that will belong to the specified <see cref="ReferenceFieldRelationDescriptor"/>.
    /// </summary>
    public ReferenceFieldColumnSetCollection(ReferenceFieldRelationDescriptor databaseRelationDescriptor)
      : base(databaseRelationDescriptor)
    {
    }

    private ReferenceFieldColumnSetCollection(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    
    #endregion
  }
}

using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// <see cref="ReferenceFieldViewColumnSet"/> collection that belongs to some
  /// <see cref="ReferenceFieldRelationDescriptor"/>.
  /// </summary>
  [Serializable]
  public sealed class ReferenceFieldViewColumnSetCollection : FieldViewColumnSetCollection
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
	public new ReferenceFieldViewColumnSet this[int index] {
      get { return (ReferenceFieldViewColumnSet)InnerList[index]; }
      set { List[index] = value; }
    }

    /// <summary>
    /// Gets item from collection defined by specified <paramref name="culture"/>.
    /// </summary>
    /// <param name="culture">Desired item's culture.</param>        
	public new ReferenceFieldViewColumnSet this[Culture culture] {
      get { return (ReferenceFieldViewColumnSet)FindByCulture(culture); }
    }
    #endregion

    #region Non-standard Add, Insert and Remove methdos 'cause it needs strongly typed parameters

    /// <summary>
    /// Adds the specified <see cref="ReferenceFieldViewColumnSet"/> object to the collection's end.
    /// </summary>
    /// <param name="columnSet">A <see cref="ReferenceFieldViewColumnSet"/> to add.</param>
    /// <returns>The index of the added <see cref="ReferenceFieldViewColumnSet"/>.</returns>
    public int Add(ReferenceFieldViewColumnSet columnSet)
    {
      return base.Add(columnSet);
    }

    /// <summary>
    /// Adds the specified <see cref="ReferenceFieldViewColumnSet"/> object to the collection 
    /// at the specified index.
    /// </summary>
    /// <param name="offset">The zero-based index to add the given <see cref="ReferenceFieldViewColumnSet"/> at.</param>
    /// <param name="columnSet">The <see cref="ReferenceFieldViewColumnSet"/> to insert.</param>
    public void Insert(int offset, ReferenceFieldViewColumnSet columnSet)
    {
      base.Insert(offset, columnSet);
    }

    /// <summary>
    /// Removes the <see cref="ReferenceFieldViewColumnSet"/> object from the collection.
    /// </summary>
    /// <param name="columnSet">The <see cref="ReferenceFieldViewColumnSet"/> to remove from the collection.</param>
    public void Remove(ReferenceFieldViewColumnSet columnSet)
    {
      List.Remove(columnSet);
    }

    #endregion

    /// <summary>
    /// Verifies if the specified value is of suitable type (<see cref="ReferenceFieldViewColumnSet"/>) 
    /// and throws exception, if it's not.
    /// </summary>
    protected override void OnValidate(object value)
    {
      base.OnValidate(value);
      if (!(value is ReferenceFieldViewColumnSet))
        throw new ArgumentException("The specified value is not a ReferenceFieldViewColumnSet instance.");
    }

    #region Constructors, initializers, deserialization based on IDeserializationCallback and ISerializable

    /// <summary>
    /// Initializes a new instance of <see cref="ReferenceFieldViewColumnSetCollection"/> 
    /// class that will belong to the specified <see cref="ReferenceFieldRelationDescriptor"/>.
    /// </summary>
    public ReferenceFieldViewColumnSetCollection(ReferenceFieldRelationDescriptor databaseRelationDescriptor)
      : base(databaseRelationDescriptor)
    {
    }

    private ReferenceFieldViewColumnSetCollection(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    #endregion
  }
}

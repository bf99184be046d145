namespace DataObjects.NET.ObjectModel
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// A typed collection of the <see cref="KeyFieldViewColumnSet"/> instances.
  /// </summary>
  [Serializable]
  public sealed class KeyFieldViewColumnSetCollection 
    : FieldViewColumnSetCollection
  {
    // Properties

    /// <summary>
    /// Gets <see cref="KeyFieldRelationDescriptor"/>, that contain this instance.
    /// </summary>
    public new KeyFieldRelationDescriptor DatabaseRelationDescriptor {
      // The cast relies on the public constructor, which accepts only a
      // KeyFieldRelationDescriptor.
      get { return (KeyFieldRelationDescriptor) ((ColumnSetCollectionBase) this).DatabaseRelationDescriptor; }
    }

    /// <summary>
    /// Gets or sets the <see cref="KeyFieldViewColumnSet"/> at a specified offset in the collection.
    /// </summary>
    /// <param name="index">An offset within the collection.</param>
    public new KeyFieldViewColumnSet this[int index] {
      // Reading through InnerList skips the hooks. Writing through List runs OnValidate, which
      // admits only KeyFieldViewColumnSet.
      get {return (KeyFieldViewColumnSet) InnerList[index];}
      set {List[index] = value;}
    }

    /// <summary>
    /// Gets or sets the <see cref="KeyFieldViewColumnSet"/> by culture.
    /// </summary>
    /// <param name="culture">The <see cref="Culture"/> of column set to find.</param>
    public new KeyFieldViewColumnSet this[Culture culture]
    {
      // The lookup is done by the base FindByCulture. The cast holds because OnValidate admits no
      // other type.
      get {return (KeyFieldViewColumnSet) FindByCulture(culture);}
    }


    // Methods

    /// <summary>
    /// Adds the specified culture to the collection.
    /// </summary>
    /// <param name="columnSet">The <see cref="KeyFieldViewColumnSet"/> to add.</param>
    /// <returns>The index at which the value has been added.</returns>
    public int Add(KeyFieldViewColumnSet columnSet)
    {
      // Type-safe overload of the base Add.
      return base.Add(columnSet);
    }

    /// <summary>
    /// Inserts the specified culture at the specified index.
    /// </summary>
    /// <param name="offset">The position where the <see cref="KeyFieldViewColumnSet"/> to be inserted.</param>
    /// <param name="columnSet">The column set to insert.</param>
    public void Insert(int offset, KeyFieldViewColumnSet columnSet)
    {
      base.Insert(offset, columnSet);
    }

    /// <summary>
    /// Removes the specified column set from the collection.
    /// </summary>
    /// <param name="columnSet">The <see cref="KeyFieldViewColumnSet"/> to remove.</param>
    public void Remove(KeyFieldViewColumnSet columnSet) 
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
      base.OnValidate(value);
      // Base validation runs first. The type check then rejects other column set kinds and null.
      if(!(value is KeyFieldViewColumnSet))
        throw new System.ArgumentException("The specified value is not a KeyFieldViewColumnSet instance."); 
    }


    // Constructors

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="databaseRelationDescriptor">The owning relation descriptor.</param>
    public KeyFieldViewColumnSetCollection(KeyFieldRelationDescriptor databaseRelationDescriptor)
      : base(databaseRelationDescriptor)
    {
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> holding serialized data associated with this column set collection.</param>
    /// <param name="context">The <see cref="StreamingContext"/> structure containing source and destination of the serialized stream associated with this column set collection.</param>
    private KeyFieldViewColumnSetCollection(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}

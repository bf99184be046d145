using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Base of the collections of column sets held by a relation descriptor.
  /// </summary>
  [Serializable]
  public abstract class ColumnSetCollectionBase : MarshalByRefLockableCollectionBase
  {
    private IDatabaseRelationDescriptor databaseRelationDescriptor;

    /// <summary>
    /// Gets the descriptor that contains this collection.
    /// </summary>
    public IDatabaseRelationDescriptor DatabaseRelationDescriptor {
      get { return databaseRelationDescriptor; }
    }

    /// <summary>
    /// Adds a column set.
    /// </summary>
    protected int Add(object columnSet)
    {
      return List.Add(columnSet);
    }

    /// <summary>
    /// Inserts a column set at the specified index.
    /// </summary>
    protected void Insert(int offset, object columnSet)
    {
      List.Insert(offset, columnSet);
    }

    /// <summary>
    /// Removes a column set.
    /// </summary>
    protected void Remove(object columnSet)
    {
      List.Remove(columnSet);
    }

    /// <summary>
    /// Returns the first set of the specified culture (<see langword="null"/> for untranslated sets), or <see langword="null"/>.
    /// </summary>
    public object FindByCulture(Culture culture)
    {
      foreach (ColumnSetBase columnSet in InnerList)
        if (columnSet.Culture==culture)
          return columnSet;
      return null;
    }

    internal bool ContainsSet(ColumnSetBase columnSet)
    {
      foreach (object item in InnerList)
        if (item==columnSet)
          return true;
      return false;
    }

    /// <summary>
    /// The inserted set gets this collection's descriptor.
    /// </summary>
    protected override void OnInsert(int index, object value)
    {
      ((ColumnSetBase) value).relationDescriptor = (FieldRelationDescriptor) databaseRelationDescriptor;
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="databaseRelationDescriptor">The owning relation descriptor.</param>
    protected ColumnSetCollectionBase(IDatabaseRelationDescriptor databaseRelationDescriptor)
    {
      this.databaseRelationDescriptor = databaseRelationDescriptor;
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    protected ColumnSetCollectionBase(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}

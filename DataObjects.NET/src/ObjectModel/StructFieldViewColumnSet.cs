#region

using System;
using System.Collections;
using System.IO;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;

#endregion

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  ///   Set of columns used for storing field of <see cref="Structure"/> type.
  /// </summary>
  [Serializable]
  public sealed class StructFieldViewColumnSet : FieldViewColumnSet
  {
    private readonly ContainedViewColumnSetCollection containedColumns;

    #region Properties: RelatedField, RelationDescriptor, ContainedColumnSets

    /// <summary>
    ///   Gets or sets <see cref="StructFieldRelationDescriptor" />
    ///   to which this column set belongs.
    /// </summary>
    public new StructFieldRelationDescriptor RelationDescriptor
    {
      get { return (StructFieldRelationDescriptor) ((ColumnSetBase) this).RelationDescriptor; }
      set { ((ColumnSetBase) this).RelationDescriptor = value; }
    }
		
    /// <summary>
    /// Gets <see cref="StructField"/> to which this column set
    /// corresponds.
    /// </summary>
    public new StructField RelatedField
    {
      get { return (StructField) base.RelatedField; }
    }

    /// <summary>
    /// Gets <see cref="ContainedViewColumnSetCollection"/> contained by this column set.
    /// </summary>
    public ContainedViewColumnSetCollection ContainedColumns
    {
      get { return containedColumns; }
    }
    #endregion

    #region Collection methods and infrastructure

    /// <inheritdoc/>
    public override void Remove(IColumn column)
    {
      foreach (FieldViewColumnSet innerColumnSet in containedColumns)
        innerColumnSet.Remove(column);
    }

    /// <inheritdoc/>
    public override bool Contains(IColumn column)
    {
      foreach (FieldViewColumnSet innerColumnSet in containedColumns)
        if (innerColumnSet.Contains(column))
          return true;
      return false;
    }

    /// <inheritdoc/>
    public override void CopyTo(Array array, int index)
    {
      foreach (ViewColumn column in this)
        array.SetValue(column, index++);
    }

    private int count = -1;
    
    /// <inheritdoc/>
    public override int Count
    {
      get
      {
        if (IsLocked && count != -1)
          return count;

        int result = 0;
        foreach (FieldViewColumnSet innerColumnSet in containedColumns)
          result += innerColumnSet.Count;
        if (IsLocked)
          count = result;

        return result;
      }
    }

    /// <inheritdoc/>
    public override object SyncRoot
    {
      get { return ((ICollection) containedColumns).SyncRoot; }
    }

    /// <inheritdoc/>
    public override bool IsSynchronized
    {
      get { return ((ICollection) containedColumns).IsSynchronized; }
    }

    /// <inheritdoc/>
    public override IEnumerator GetEnumerator()
    {
      return new StructFieldViewColumnSetEnumerator(this);
    }

    #endregion

    #region Serialization

    /// <inheritdoc/>
    public override void Dump(TextWriter output, string indent)
    {
      output.WriteLine( indent + "Struct view columns:");
      containedColumns.Dump(output, indent);
    }
    #endregion

    #region Constructors, initializers, deserialization based on ISerializable

    /// <summary>
    ///   Initializes a new instance of
    ///   <see cref="StructFieldViewColumnSet" />
    ///   based on specified state vector.
    /// </summary>
    public StructFieldViewColumnSet(Culture culture)
      : base(culture)
    {
      containedColumns = new ContainedViewColumnSetCollection(this);
    }
    #endregion
  }
}

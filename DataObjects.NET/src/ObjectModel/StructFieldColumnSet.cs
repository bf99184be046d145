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
  public sealed partial class StructFieldColumnSet : FieldColumnSet
  {
    private readonly ContainedColumnSetCollection containedColumnSets;
	private int count = -1;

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
    /// Gets <see cref="ContainedColumnSetCollection"/> contained by this column set.
    /// </summary>
    public ContainedColumnSetCollection ContainedColumnSets
    {
      get { return containedColumnSets; }
    }
    #endregion

    #region Column set cloning

    /// <inheritdoc/>
    public override object Clone()
    {
      if (IsLocked)
        throw new InstanceIsLockedException();
      return new StructFieldColumnSet(this);
    }
    #endregion

    #region Collection methods and infrastructure

    /// <inheritdoc/>
    public override void Remove(IColumn column)
    {
      foreach (FieldColumnSet innerColumnSet in containedColumnSets)
        innerColumnSet.Remove(column);
    }

    /// <inheritdoc/>
    public override bool Contains(IColumn column)
    {
      foreach (FieldColumnSet innerColumnSet in containedColumnSets)
        if (innerColumnSet.Contains(column))
          return true;
      return false;
    }

    /// <inheritdoc/>
    public override void CopyTo(Array array, int index)
    {
      foreach (Column column in this)
        array.SetValue(column, index++);
    }

    /// <inheritdoc/>
    public override int Count
    {
      get
      {
        if (IsLocked && count != -1)
          return count;

        int result = 0;
        foreach (FieldColumnSet innerColumnSet in containedColumnSets)
          result += innerColumnSet.Count;
        if (IsLocked)
          count = result;

        return result;
      }
    }

    /// <inheritdoc/>
    public override object SyncRoot
    {
      get { return ((ICollection) containedColumnSets).SyncRoot; }
    }

    /// <inheritdoc/>
    public override bool IsSynchronized
    {
      get { return ((ICollection) containedColumnSets).IsSynchronized; }
    }

    /// <inheritdoc/>
    public override IEnumerator GetEnumerator()
    {
      return new StructFieldColumnSetEnumerator(this);
    }

    #endregion

    #region Serialization

    /// <inheritdoc/>
    public override void Dump(TextWriter output, string indent)
    {
      output.WriteLine( indent + "Struct columns:");
      containedColumnSets.Dump(output, indent);
    }
    #endregion

    #region Constructors, initializers, deserialization based on ISerializable

    /// <summary>
    ///   Initializes a new instance of
    ///   <see cref="StructFieldColumnSet" />
    ///   based on specified state vector.
    /// </summary>
    /// <param name="culture"><see cref="ColumnSetBase.Culture"/> =&gt; <c>culture</c>.</param>
    public StructFieldColumnSet(Culture culture)
      : base(culture)
    {
      containedColumnSets = new ContainedColumnSetCollection(this);
    }
    #endregion
  }
}

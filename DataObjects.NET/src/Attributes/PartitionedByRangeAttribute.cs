using System;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines how a table must be partitioned.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
  [Serializable]
  public class PartitionedByRangeAttribute : PartitionedAttribute
  {
    /// <summary>
    /// Stays at the SqlType default unless the four-argument constructor or the setter assigns it.
    /// </summary>
    private SqlType expressionType;
    /// <summary>
    /// Left is the default. The single-argument constructor keeps it.
    /// </summary>
    private RangeBoundaryType boundaryType = RangeBoundaryType.Left;

    /// <summary>
    /// Gets or sets the type of the data returned by <see cref="PartitionedAttribute.Expression"/>.
    /// </summary>
    /// <value>The type of the expression.</value>
    public SqlType ExpressionType
    {
      get { return expressionType; }
      set { expressionType = value; }
    }

    /// <summary>
    /// Gets or sets the boundary type for the produced list.
    /// </summary>
    /// <value>The type of the boundary.</value>
    public RangeBoundaryType BoundaryType
    {
      get { return boundaryType; }
      set { boundaryType = value; }
    }

    /// <summary>
    /// Defines how a table must be partitioned.
    /// </summary>
    /// <param name="field">The field of the table to base partitioning.</param>
    public PartitionedByRangeAttribute(string field)
      : base(PartitioningMethod.Range, field) {}

    /// <summary>
    /// Defines how a table must be partitioned.
    /// </summary>
    /// <param name="field">The field of the table to base partitioning.</param>
    /// <param name="boundariesType">Type of the boundaries.</param>
    public PartitionedByRangeAttribute(string field, RangeBoundaryType boundariesType)
      : base(PartitioningMethod.Range, field)
    {
      // The constructor parameter is named differently from the field, so no "this." is needed
      // here.
      boundaryType = boundariesType;
    }


    /// <summary>
    /// Defines how a table must be partitioned.
    /// </summary>
    /// <param name="field">The field of the table to base partitioning.</param>
    /// <param name="expression">The expression to produce partitioning expression.</param>
    /// <param name="expressionType">The type of the expression.</param>
    /// <param name="boundaryType">The boundary type for the produced list.</param>
    public PartitionedByRangeAttribute(string field, string expression, SqlType expressionType,
      RangeBoundaryType boundaryType)
      : base(PartitioningMethod.Range, field, expression)
    {
      this.expressionType = expressionType;
      this.boundaryType = boundaryType;
    }
  }
}

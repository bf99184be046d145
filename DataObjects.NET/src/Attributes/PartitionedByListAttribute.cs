using System;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines how a table must be partitioned.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
  [Serializable]
  public class PartitionedByListAttribute : PartitionedAttribute
  {
    /// <summary>
    /// Stays at the SqlType default unless the three-argument constructor or the setter assigns it.
    /// </summary>
    private SqlType expressionType;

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
    /// Defines how a table must be partitioned.
    /// </summary>
    /// <param name="field">The field of the table to base partitioning.</param>
    public PartitionedByListAttribute(string field)
      : base(PartitioningMethod.List, field) {}

    /// <summary>
    /// Defines how a table must be partitioned.
    /// </summary>
    /// <param name="field">The field of the table to base partitioning.</param>
    /// <param name="expression">The expression to produce partitioning expression.</param>
    /// <param name="expressionType">The type of the expression.</param>
    public PartitionedByListAttribute(string field, string expression, SqlType expressionType)
      : base(PartitioningMethod.List, field, expression)
    {
      this.expressionType = expressionType;
    }
  }
}

using System;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines how a table must be partitioned.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
  [Serializable]
  public class PartitionedByHashAttribute : PartitionedAttribute
  {
    /// <summary>
    /// Defaults to 1, so a hash attribute built without a count describes a single partition.
    /// </summary>
    private int count = 1;
    /// <summary>
    /// Stays at the SqlType default unless the four-argument constructor or the setter assigns it.
    /// </summary>
    private SqlType expressionType;

    /// <summary>
    /// Gets or sets the count of hash partitions.
    /// </summary>
    /// <value>The count of hash partitions.</value>
    public int Count
    {
      get { return count; }
      set
      {
        // Zero and negative counts are rejected. This keeps the same rule as the constructors, so
        // the count is always at least 1.
        if (value <= 0)
          throw new ArgumentException(
            "The count of a hash partitions must be positive value.");
        count = value;
      }
    }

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
    public PartitionedByHashAttribute(string field)
      : base(PartitioningMethod.Hash, field) {}

    /// <summary>
    /// Defines how a table must be partitioned.
    /// </summary>
    /// <param name="field">The field of the table to base partitioning.</param>
    /// <param name="count">The partition count to be created at specified filegroups.</param>
    public PartitionedByHashAttribute(string field, int count)
      : base(PartitioningMethod.Hash, field)
    {
      // Same positivity rule as the Count setter. For example, count 0 throws and count 4 is
      // stored.
      if (count <= 0)
        throw new ArgumentException(
          "The count of a hash partitions must be positive value.", "count");
      this.count = count;
    }

    /// <summary>
    /// Defines how a table must be partitioned.
    /// </summary>
    /// <param name="field">The field of the table to base partitioning.</param>
    /// <param name="expression">The expression to produce partitioning expression.</param>
    /// <param name="expressionType">The type of the expression.</param>
    /// <param name="count">The partition count to be created at specified filegroups.</param>
    public PartitionedByHashAttribute(string field, string expression, SqlType expressionType, int count)
      : base(PartitioningMethod.Hash, field, expression)
    {
      if (count <= 0)
        throw new ArgumentException(
          "The count of a hash partitions must be positive value.", "count");
      // Assigned only after validation, so a rejected count never replaces the default of 1.
      this.count = count;
      this.expressionType = expressionType;
    }
  }
}

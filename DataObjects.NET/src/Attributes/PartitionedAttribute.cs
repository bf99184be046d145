using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines parameters setting for partitioning scheme being created.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
  [Serializable]
  public class PartitionedAttribute : DriverTypeSpecificAttribute
  {
    #region Private memebers

    /// <summary>
    /// The parameterless constructor leaves this field at the enum's default value and leaves Field
    /// and Expression null. Every derived attribute shown here passes an explicit method through
    /// the protected constructors instead.
    /// </summary>
    private PartitioningMethod partitioningMethod;
    private string field;
    private string expression;
    private string dataFilegroup;
    private string indexFilegroup;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the partitioning method.
    /// </summary>
    /// <value>The partitioning method.</value>
    public PartitioningMethod PartitioningMethod
    {
      get { return partitioningMethod; }
    }

    /// <summary>
    /// Database field name which serves as base for partitioning expression or data to be compared
    /// when value of the field matches one of boundaries.
    /// </summary>
    public string Field
    {
      get { return field; }
      set { field = value; }
    }

    /// <summary>
    /// Optional expression which is applied to <see cref="Field"/> before processing it in hash function or
    /// comparing with boundaries of ranges. The expression may contain only database functions because
    /// it will be applied as-is with just substituting @ symbol with the field name.
    /// </summary>
    public string Expression
    {
      get { return expression; }
      // The constructor requires an '@' in the expression. This setter does not repeat that check.
      set { expression = value; }
    }

    /// <summary>
    /// Name of a database filegroup where all partitions (created from this attribute)
    /// will place colleted data.
    /// </summary>
    public string DataFilegroup
    {
      get { return dataFilegroup; }
      set { dataFilegroup = value; }
    }

    /// <summary>
    /// Name of a database filegroup where all partitions (created from this attribute)
    /// will place colleted data for indexes which are not included.
    /// </summary>
    public string IndexFilegroup
    {
      get { return indexFilegroup; }
      set { indexFilegroup = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Caller must be explicitly specify partitioning method
    /// throw constructors in derived classes.
    /// </summary>
    public PartitionedAttribute()
    {}

    /// <summary>
    /// Initializes a new instance of this class with
    /// specified partitioning method and sets <see cref="Field"/> property.
    /// </summary>
    /// <param name="partitioningMethod">The partitioning method.</param>
    /// <param name="field">The field of the table to produce partitioning expression.</param>
    protected PartitionedAttribute(PartitioningMethod partitioningMethod, string field)
      : this(partitioningMethod, field, "@")
    {}

    /// <summary>
    /// Initializes a new instance of this class with
    /// specified partitioning method and sets <see cref="Field"/> and <see cref="Expression"/> properties.
    /// </summary>
    /// <param name="partitioningMethod">The partitioning method.</param>
    /// <param name="field">The field of the table to produce partitioning expression.</param>
    /// <param name="expression">The expression to produce partitioning expression.</param>
    protected PartitionedAttribute(PartitioningMethod partitioningMethod, string field, string expression)
    {
      // Method and field are assigned before the expression is validated. An exception from the
      // check below still aborts construction of the attribute.
      this.partitioningMethod = partitioningMethod;
      this.field = field;

      // The '@' marks where Field is inserted. With Field "Created" and expression "YEAR(@)", the
      // applied expression is YEAR(Created). The two-argument constructor passes "@" alone, which
      // means the bare field.
      if (expression.IndexOf('@') == -1)
        throw new ArgumentException("The function string must contains '@' symbol.", "function");

      this.expression = expression;
    }

    #endregion
  }
}

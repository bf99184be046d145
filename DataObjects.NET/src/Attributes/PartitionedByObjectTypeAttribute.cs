namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines how a table must be partitioned.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
  [System.Serializable]
  public class PartitionedByObjectTypeAttribute : PartitionedAttribute
  {
    /// <summary>
    /// False unless set through the two-argument constructor or the property.
    /// </summary>
    private bool singleDefaultPartition;

    /// <summary>
    /// Gets or sets the value which forces creation of a single default
    /// partition for all inherited descendants.
    /// </summary>
    /// <value><langword>True</langword> if single default partition will be
    /// created; otherwise, <langword>False</langword>.</value>
    public bool SingleDefaultPartition
    {
      get { return singleDefaultPartition; }
      set { singleDefaultPartition = value; }
    }

    /// <summary>
    /// Defines how a table must be partitioned.
    /// </summary>
    /// <param name="field">The field of the table to base partitioning.</param>
    public PartitionedByObjectTypeAttribute(string field)
      : base(PartitioningMethod.ObjectType, field) {}

    /// <summary>
    /// Defines how a table must be partitioned.
    /// </summary>
    /// <param name="field">The field of the table to base partitioning.</param>
    /// <param name="singleDefaultPartition">Forces creation of a single default partition
    /// for all inherited descendants.</param>
    public PartitionedByObjectTypeAttribute(string field, bool singleDefaultPartition)
      : base(PartitioningMethod.ObjectType, field)
    {
      this.singleDefaultPartition = singleDefaultPartition;
    }
  }
}

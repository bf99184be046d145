using System;
using System.Security.Permissions;
using DataObjects.NET.Core;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
  /// while building a <see cref="Partitioning.PartitionSchema"/> object.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
  [Serializable]
  public class RangePartitionDescriptorAttribute : PartitionDescriptorAttribute
  {
    #region Private memebers

    /// <summary>
    /// Stored as object and cast back to IComparable on read. Every constructor path goes through
    /// the IComparable overload, which rejects null, so the cast in the getter always succeeds.
    /// </summary>
    private object boundary;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the boundary value.
    /// </summary>
    /// <value>The boundary value.</value>
    public IComparable Boundary
    {
      // The value keeps the type it was given with. An int boundary comes back as a boxed int and
      // a string boundary as a string. Values are not converted to a common type.
      get { return (IComparable) boundary; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(byte boundary) : this((IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(char boundary) : this((IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(short boundary) : this((IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(int boundary) : this((IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(long boundary) : this((IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(float boundary) : this((IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(double boundary) : this((IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(bool boundary) : this((IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string boundary) : this((IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(IComparable boundary) : this(null, boundary) {}

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, byte boundary)
      : this(partitionName, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, char boundary)
      : this(partitionName, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, short boundary)
      : this(partitionName, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, int boundary)
      : this(partitionName, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, long boundary)
      : this(partitionName, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, float boundary)
      : this(partitionName, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, double boundary)
      : this(partitionName, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, bool boundary)
      : this(partitionName, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string boundary)
      : this(partitionName, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, IComparable boundary)
      : this(partitionName, null, boundary) {}

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, byte boundary)
      : this(partitionName, dataFilegroup, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, char boundary)
      : this(partitionName, dataFilegroup, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, short boundary)
      : this(partitionName, dataFilegroup, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, int boundary)
      : this(partitionName, dataFilegroup, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, long boundary)
      : this(partitionName, dataFilegroup, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, float boundary)
      : this(partitionName, dataFilegroup, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, double boundary)
      : this(partitionName, dataFilegroup, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, bool boundary)
      : this(partitionName, dataFilegroup, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, string boundary)
      : this(partitionName, dataFilegroup, (IComparable) boundary) {}
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.RangePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="boundary">The right boundary of a <see cref="Partitioning.RangePartition"/> item produced by this attribute.</param>
    public RangePartitionDescriptorAttribute(string partitionName, string dataFilegroup, IComparable boundary)
      : base(partitionName,
        dataFilegroup)
    {
      // Every overload ends here, including the byte, char, short, int, long, float, double, bool
      // and string forms. IComparable is not a valid attribute argument type, so attribute syntax
      // can only reach those typed overloads. Each of them boxes its value to IComparable before
      // chaining. A null string boundary is rejected at this check.
      if (boundary == null)
        throw new ArgumentNullException("boundary");
      // Only the reference is stored. For the boxed primitive and string overloads the value
      // cannot be changed afterwards.
      this.boundary = boundary;
    }

    #endregion
  }
}

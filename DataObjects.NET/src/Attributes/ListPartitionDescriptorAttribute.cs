using System;
using System.Security.Permissions;
using DataObjects.NET.Core;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
  /// while building a <see cref="Partitioning.PartitionSchema"/> object.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
  [Serializable]
  public class ListPartitionDescriptorAttribute : PartitionDescriptorAttribute
  {
    /// <summary>
    /// Holds boxed values, one per member. The comma-separated string constructors store strings.
    /// The typed-array constructors store boxed elements of the array's own type. For example,
    /// int[] {1, 2} is stored as an object[] holding boxed ints 1 and 2.
    /// </summary>
    private object[] listMembers;

    /// <summary>
    /// Gets the array of list members.
    /// </summary>
    /// <value>The array of list members.</value>
    public object[] ListMembers
    {
      // Returns the stored array itself, not a copy. Writing to its elements changes what later
      // reads of this property see.
      get { return listMembers; }
    }

    /// <summary>
    /// Splits on commas only. Entries are neither trimmed nor converted. "1, 2" gives the strings
    /// "1" and " 2", with the leading space kept, not the numbers 1 and 2.
    /// ObjectTypePartitionDescriptorAttribute, by contrast, trims its entries.
    /// </summary>
    private void BuildValueList(string listMembers)
    {
      // The parameter shadows the field, so "this." is needed to assign the field rather than the
      // argument.
      this.listMembers = listMembers.Split(new char[] {','});
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member values, separated by comma, for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string listMembers)
      : this(null, null, listMembers)
    {
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(object[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(byte[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(char[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(short[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(int[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(long[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(float[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(double[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(bool[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string[] listMembers)
      : this(null, null, (Array) listMembers)
    {
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member values, separated by comma, for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string listMembers)
      : this(partitionName, null, listMembers)
    {
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, object[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, byte[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, char[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, short[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, int[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, long[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, float[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, double[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, bool[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string[] listMembers)
      : this(partitionName, null, (Array) listMembers)
    {
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member values, separated by comma, for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, string listMembers)
      :
      base(partitionName, dataFilegroup)
    {
      // Checked before splitting so that a null list is reported as an ArgumentNullException
      // naming the argument, rather than failing inside Split. The short string overloads route
      // null here too.
      if (listMembers == null)
        throw new ArgumentNullException("listMembers");
      // The string form always produces string members, whatever type the partition expression
      // has. Any conversion to the expression's type is left to whoever reads ListMembers.
      BuildValueList(listMembers);
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    private ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, Array listMembers)
      : base(partitionName, dataFilegroup)
    {
      // Every typed-array overload casts its argument to Array so that overload resolution picks
      // this private constructor. Without the cast, a string[] or object[] argument would resolve
      // back to the public overload with the same signature. A null array of any element type ends
      // up at this check.
      if (listMembers == null)
        throw new ArgumentNullException("listMembers");

      // A new array is allocated here. Later changes to the caller's array do not reach this
      // attribute. An empty input array gives an empty member list without error.
      this.listMembers = new object[listMembers.Length];
      // Array.CopyTo into object[] boxes each element of a primitive array. For example, byte[]
      // {1, 2, 3} becomes three boxed bytes. For an object[] or string[] source, the element
      // references are copied.
      listMembers.CopyTo(this.listMembers, 0);
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, object[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, byte[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, char[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, short[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, int[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, long[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, float[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, double[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, bool[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ListPartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ListPartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="listMembers">Member list for the ListPartition item produced by this attribute.</param>
    public ListPartitionDescriptorAttribute(string partitionName, string dataFilegroup, string[] listMembers)
      : this(partitionName, dataFilegroup, (Array) listMembers)
    {
    }
  }
}

using System;
using System.Security.Permissions;
using DataObjects.NET.Core;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines the partition to which a <see cref="Partitioning.ObjectTypePartitionDescriptor"/> object is added
  /// while building a <see cref="Partitioning.PartitionSchema"/> object.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
  [Serializable]
  public class ObjectTypePartitionDescriptorAttribute : PartitionDescriptorAttribute
  {
    /// <summary>
    /// Built from a string, the names are split on commas and trimmed. Built from a string array,
    /// the caller's array is stored as given, with no copy and no trimming.
    /// </summary>
    string[] typeNameList;

    /// <summary>
    /// Gets the list of type names.
    /// </summary>
    /// <value>The list of type names.</value>
    public string[] TypeNameList
    {
      // Returns the stored array itself. For the string-array constructors, this is the same array
      // the caller passed in.
      get { return typeNameList; }
    }

    /// <summary>
    /// Splits on commas and trims each entry. For example, "A, B ,C" gives "A", "B" and "C".
    /// </summary>
    private void BuildTypeNameList(string typeNameList)
    {
      this.typeNameList = typeNameList.Split(new char[] {','});
      // The length is read once, since the loop only replaces elements and never resizes the
      // array.
      for (int i = 0, count = this.typeNameList.Length; i < count; i++)
        this.typeNameList[i] = this.typeNameList[i].Trim();
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ObjectTypePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="typeNameList">The list of object type names which need to be placed into created partition.</param>
    public ObjectTypePartitionDescriptorAttribute(string typeNameList)
      : this(null, typeNameList)
    {
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ObjectTypePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="typeNameList">The list of object type names which need to be placed into created partition.</param>
    public ObjectTypePartitionDescriptorAttribute(string[] typeNameList)
      : this(null, typeNameList)
    {
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ObjectTypePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ObjectTypePartition"/> item produced by this attribute.</param>
    /// <param name="typeNameList">The list of object type names which need to be placed into created partition.</param>
    public ObjectTypePartitionDescriptorAttribute(string partitionName, string typeNameList)
      : base(partitionName)
    {
      // Rejects null before splitting, so the error names the argument instead of surfacing from
      // Split.
      if (typeNameList == null)
        throw new ArgumentNullException("typeNameList");

      BuildTypeNameList(typeNameList);
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ObjectTypePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ObjectTypePartition"/> item produced by this attribute.</param>
    /// <param name="typeNameList">The list of object type names which need to be placed into created partition.</param>
    public ObjectTypePartitionDescriptorAttribute(string partitionName, string[] typeNameList)
      : base(partitionName)
    {
      if (typeNameList == null)
        throw new ArgumentNullException("typeNameList");

      // The reference is kept as passed. Its elements are not trimmed and not checked for null.
      this.typeNameList = typeNameList;
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ObjectTypePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ObjectTypePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="typeNameList">The list of object type names which need to be placed into created partition.</param>
    public ObjectTypePartitionDescriptorAttribute(string partitionName, string dataFilegroup, string typeNameList)
      :
        base(partitionName, dataFilegroup)
    {
      // Same null rule as the two-argument string overload.
      if (typeNameList == null)
        throw new ArgumentNullException("typeNameList");

      BuildTypeNameList(typeNameList);
    }

    /// <summary>
    /// Defines the partition to which a <see cref="Partitioning.ObjectTypePartitionDescriptor"/> object is added
    /// while building a <see cref="Partitioning.PartitionSchema"/> object.
    /// </summary>
    /// <param name="partitionName">The name of the <see cref="Partitioning.ObjectTypePartition"/> item produced by this attribute.</param>
    /// <param name="dataFilegroup">The data filegroup.</param>
    /// <param name="typeNameList">The list of object type names which need to be placed into created partition.</param>
    public ObjectTypePartitionDescriptorAttribute(string partitionName, string dataFilegroup, string[] typeNameList)
      : base(partitionName, dataFilegroup)
    {
      if (typeNameList == null)
        throw new ArgumentNullException("typeNameList");

      // As with the two-argument overload, the array reference is kept and its entries are not
      // trimmed.
      this.typeNameList = typeNameList;
    }
  }
}

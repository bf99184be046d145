using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Base of the attributes that describe one partition of a partitioned table.
  /// </summary>
  [Serializable]
  public abstract class PartitionDescriptorAttribute : DataObjectAttribute
  {
    private string partitionName;
    private string dataFilegroup;

    /// <summary>Gets the name of the partition.</summary>
    public string PartitionName
    {
      get { return partitionName; }
    }

    /// <summary>Gets the filegroup of the partition's data; null when not given.</summary>
    public string DataFilegroup
    {
      get { return dataFilegroup; }
    }

    protected PartitionDescriptorAttribute(string partitionName)
      : this(partitionName, null)
    {}

    protected PartitionDescriptorAttribute(string partitionName, string dataFilegroup)
    {
      this.partitionName = partitionName;
      this.dataFilegroup = dataFilegroup;
    }
  }
}

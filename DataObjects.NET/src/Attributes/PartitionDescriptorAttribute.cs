using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Base of the attributes that describe one partition of a partitioned table.
  /// </summary>
  [Serializable]
  public abstract class PartitionDescriptorAttribute : DataObjectAttribute
  {
    protected PartitionDescriptorAttribute(string partitionName, string dataFilegroup = null)
    {}
  }
}

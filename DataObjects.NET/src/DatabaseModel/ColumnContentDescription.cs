using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// Tells what a <see cref="Column"/> holds.
  /// </summary>
  [Serializable]
  public enum ColumnContentDescription
  {
    /// <summary>
    /// An ordinary value column (the default).
    /// </summary>
    Data = 0,
    /// <summary>
    /// The ID of the instance the row belongs to.
    /// </summary>
    InstanceID,
    /// <summary>
    /// The type ID of the instance the row belongs to.
    /// </summary>
    InstanceTypeID,
    /// <summary>
    /// The ID of a referenced instance.
    /// </summary>
    ReferencedInstanceID,
    /// <summary>
    /// The type ID of a referenced instance.
    /// </summary>
    ReferencedInstanceTypeID,
    /// <summary>
    /// The ID of an owner or item instance of a collection.
    /// </summary>
    CollectedInstanceID,
    /// <summary>
    /// The type ID of an owner or item instance of a collection.
    /// </summary>
    CollectedInstanceTypeID,
    /// <summary>
    /// The name the driver uses for <see cref="InstanceID"/>.
    /// </summary>
    ReferenceIdentity = InstanceID,
    /// <summary>
    /// The name the driver uses for <see cref="InstanceTypeID"/>.
    /// </summary>
    ReferenceTypeInfo = InstanceTypeID
  }
}

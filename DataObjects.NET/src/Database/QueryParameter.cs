using System;
using System.Data;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// A driver-neutral query parameter; <see cref="Utils.ConvertParameter"/> turns it into the
  /// provider's parameter, copying only the <see cref="ChangedProperties"/> (declaration only: nothing in the build makes one).
  /// </summary>
  public abstract class QueryParameter
  {
    /// <summary>
    /// The properties that were set.
    /// </summary>
    [Flags]
    public enum Properties
    {
      IsNullable = 0x1,
      DbType = 0x2,
      Precision = 0x4,
      Scale = 0x8,
      Size = 0x10,
      Value = 0x20
    }

    public abstract string ParameterName { get; }
    public abstract bool IsNullable { get; }
    public abstract DbType DbType { get; }
    public abstract byte Precision { get; }
    public abstract byte Scale { get; }
    public abstract int Size { get; }
    public abstract object Value { get; }
    /// <summary>Gets the properties that were set.</summary>
    public abstract Properties ChangedProperties { get; }
  }
}

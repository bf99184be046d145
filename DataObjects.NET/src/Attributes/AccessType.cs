namespace DataObjects.NET.Attributes
{
  using System;

  /// <summary>
  /// Kind of access to a property.
  /// </summary>
  [Flags]
  public enum AccessType
  {
    Read = 0x1,
    Write = 0x2,
    ReadWrite = Read | Write
  }
}

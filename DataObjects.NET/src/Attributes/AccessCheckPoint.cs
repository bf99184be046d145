namespace DataObjects.NET.Attributes
{
  using System;

  /// <summary>
  /// Stages of processing at which property access is validated.
  /// </summary>
  [Flags]
  public enum AccessCheckPoint
  {
    None = 0,
    Online = 0x1,
    Offline = 0x2,
    All = Online | Offline
  }
}

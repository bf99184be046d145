namespace DataObjects.NET
{
  using System;

  /// <summary>
  /// How the names of schema objects are built. Default, UseOnlyTypeNames, UseNamespaces and
  /// UseNamespaceHashes exclude each other; the other flags may be added to any of them.
  /// </summary>
  [Flags]
  public enum DomainNamingMode
  {
    Default = 0,
    UseOnlyTypeNames = 0x1,
    UseNamespaces = 0x2,
    UseNamespaceHashes = 0x4,
    Uppercase = 0x10,
    Lowercase = 0x20,
    NoHyphens = 0x40,
    NoDots = 0x80
  }
}

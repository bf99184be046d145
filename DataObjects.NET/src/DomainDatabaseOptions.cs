namespace DataObjects.NET
{
  using System;

  /// <summary>
  /// Options of the database that a <see cref="Domain"/> builds and uses.
  /// </summary>
  [Flags]
  public enum DomainDatabaseOptions
  {
    CreateForeignKeys = 0x1,
    CreateNullRows = 0x2,
    EnableVersionizing = 0x4,
    StoreReferenceTypes = 0x8,
    EnableEmulatedPartitioning = 0x10,
    EnableNativePartitioning = 0x20,
    RequireOuterJoin = 0x40,
    EnableFullTextSearch = 0x80,
    Default = CreateForeignKeys | EnableFullTextSearch
  }
}

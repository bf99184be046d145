/*
 * Capabilities and limits of Firebird 3 (dialect 3, 8 KB pages). Unicode strings are stored as
 * UNICODE_FSS (3 bytes a character).
 */
using System;

#pragma warning disable 1591

namespace DataObjects.NET.Database.Drivers.Firebird
{
  /// <summary>
  /// Information about the Firebird database driver.
  /// </summary>
  public class FirebirdInfo : Info
  {
    public override string Type { get { return "Firebird"; } }

    public override string Description { get { return "Firebird database driver"; } }

    public override string Company { get { return "Example Software Ltd."; } }

    public override bool SupportsEnlist { get { return false; } }

    public override bool SupportsSavepointsWhenEnlisted { get { return false; } }

    public override bool SupportsUnicode { get { return true; } }

    public override bool SupportsNonUnicode { get { return true; } }

    public override bool SupportsCollations { get { return false; } }

    public override bool SupportsBatches { get { return false; } }

    public override bool SupportsSquareBrackets { get { return false; } }

    public override bool SupportsFullTextIndexing { get { return false; } }

    public override bool SupportsConstraints { get { return true; } }

    public override bool SupportsInt64 { get { return true; } }

    public override bool SupportsGuid { get { return false; } }

    public override bool SupportsRealBoolean { get { return false; } }

    public override bool SupportsForeignKeyConstraints { get { return true; } }

    public override bool SupportsClusteredIndexes { get { return false; } }

    public override bool SupportsVersionizing { get { return false; } }

    public override bool SupportsSpeedOptimizedVersionizing { get { return false; } }

    public override bool SupportsEmulatedPartitioning { get { return false; } }

    public override bool SupportsNativePartitioning { get { return false; } }

    /// <summary>
    /// False for the types that <see cref="FirebirdUtils.GetSqlTypeName"/> does not map.
    /// </summary>
    public override bool SupportsSqlType(SqlType type)
    {
      switch (type) {
        case SqlType.Unknown:
        case SqlType.UInt64:
        case SqlType.GUID:
        case SqlType.Variant:
          return false;
      }
      return true;
    }

    public override bool SupportsPartitioningMethod(PartitioningMethod partitioningMethod, bool emulated)
    {
      return false;
    }

    public override bool RequiresExplicitJoinOrder { get { return false; } }

    public override bool PrimaryKeyCanBeClustered { get { return false; } }

    public override int QueryLength { get { return 10485760; } }

    public override int QueryComparisonsLimit { get { return 1500; } }

    public override int DatabaseNameLength { get { return 255; } }

    public override int IdentifierLength { get { return 31; } }

    public override int RowLength { get { return 65535; } }

    public override bool RowLengthIncludesVarDataTypes { get { return true; } }

    public override int IndexLength { get { return 2039; } }

    public override int IndexedStringPartLength { get { return 679; } }

    public override int IndexColumns { get { return 16; } }

    public override int CharLength { get { return 10922; } }

    public override int AnsiCharLength { get { return 32767; } }

    public override int BinaryLength { get { return int.MaxValue; } }

    public override int VarCharLength { get { return 10921; } }

    public override int AnsiVarCharLength { get { return 32765; } }

    public override int VarBinaryLength { get { return int.MaxValue; } }

    public override int TextLength { get { return int.MaxValue; } }

    public override int AnsiTextLength { get { return int.MaxValue; } }

    public override int ImageLength { get { return int.MaxValue; } }

    public override int IndentityBits { get { return 64; } }

    public override int Int64Bits { get { return 64; } }

    public override bool EmptyStringIsNull { get { return false; } }

    public override bool EmptyBlobIsNull { get { return false; } }

    public override int NestedSubqueries { get { return 255; } }

    public override bool SupportsNamedParameters { get { return true; } }

    public override string ParameterPrefix { get { return "@"; } }

    public override bool UseParameterPrefixInParameterName { get { return true; } }

    public override bool AutomaticallyAssignsTransactionToCommand { get { return false; } }

    /// <summary>
    /// Initializes a new instance of the <see cref="FirebirdInfo"/> class.
    /// </summary>
    public FirebirdInfo(Driver driver) : base(driver)
    {
    }
  }
}

using System;
using DO=DataObjects.NET;
using DataObjects.NET.Database;

namespace DataObjects.NET.Database.Drivers.MSSQL {
	#region MSSQLInfo

	/// <summary>
	/// Information about Microsoft SQL Server database driver.
	/// </summary>
	public class MSSQLInfo : Info {
        #region Miscellaneous

		/// <summary>
		/// Returns constant string "MSSQL"
		/// </summary>
		public override string Type { get { return "MSSQL"; }}
		/// <summary>
		/// Returns constant string "Microsoft SQL Server\MSDE database driver for DataObjects.NET"
		/// </summary>
		public override string Description { get { return "Microsoft SQL Server\\MSDE database driver for DataObjects.NET"; }}
		/// <summary>
		/// Returns constant string "Example Software Ltd.".
		/// </summary>
		public override string Company { get { return "Example Software Ltd."; }}

        #endregion

        #region Supports* properties

		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsEnlist { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsSavepointsWhenEnlisted { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsUnicode { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsNonUnicode { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsCollations { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsBatches { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsSquareBrackets { get { return true; }}
		/// <summary>
		/// Returns <see langword="true"/> if the server edition supports full-text indexing.
		/// </summary>
		public override bool SupportsFullTextIndexing {
			// Computed from RdbmsVersion on every read, not cached. RdbmsVersion must be an
			// MSSQLVersion, or this cast throws InvalidCastException.
			get { 
				MSSQLVersion version = (MSSQLVersion)RdbmsVersion;
				MSSQLEngineEdition engineEdition = version.EngineEdition;
				// Before major version 9, only the Standard and Enterprise engine editions
				// qualify. From 9 on, every edition except Express qualifies, judged by Edition
				// rather than EngineEdition.
				if (version.ProductVersion.Major < 9)
					return engineEdition == MSSQLEngineEdition.Standard || engineEdition == MSSQLEngineEdition.Enterprise;
				else
					return version.Edition!=MSSQLEdition.ExpressEdition;
			}
		}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsConstraints { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsInt64 { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsGuid { get { return true; }}
		/// <summary>
		/// Always returns <see langword="false"/>.
		/// </summary>
		public override bool SupportsRealBoolean { get { return false; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsForeignKeyConstraints { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsClusteredIndexes { get { return true; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsVersionizing { get { return true; }}
		/// <summary>
		/// Always returns <see langword="false"/>.
		/// </summary>
		public override bool SupportsSpeedOptimizedVersionizing { get { return false; }}
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsEmulatedPartitioning { get { return true; }}
		/// <summary>
		/// Returns true for the Enterprise engine edition of SQL Server 2005 or later.
		/// </summary>
		public override bool SupportsNativePartitioning {
			get { 
				MSSQLVersion version = (MSSQLVersion)this.RdbmsVersion;
				// Native partitioning needs both major version 9 or later and the Enterprise
				// engine edition. SupportsEmulatedPartitioning reports emulated partitioning
				// separately and without conditions.
				return (version.ProductVersion.Major >= 9 && version.EngineEdition == MSSQLEngineEdition.Enterprise); 
			}
		}
		/// <summary>
		/// Returns true if the database driver supports specifed SQL data type.
		/// </summary>
		/// <param name="type">The <see cref="SqlType"/> to check.</param>
		/// <returns>Requested sql type.</returns>
		public override bool SupportsSqlType(SqlType type) {
			// Servers before major version 9 lack only the three Max types. Every other SqlType,
			// and every type on later versions, is reported as supported.
			if (this.RdbmsVersion.ProductVersion.Major < 9)
				switch (type) {
					case SqlType.AnsiVarCharMax:
					case SqlType.VarCharMax:
					case SqlType.VarBinaryMax:
						return false;
				}
			return true;
		}

		/// <summary>
		/// Returns true if the database driver supports specifed partitioning method (can create tables partitioned by this method).
		/// </summary>
		/// <param name="partitioningMethod">The <see cref="PartitioningMethod"/> to check.</param>
		/// <param name="emulated">Type of the partitioning to check: native or emulated.</param>
		/// <returns>True for <see cref="PartitioningMethod.Range"/>, <see cref="PartitioningMethod.List"/>, <see cref="PartitioningMethod.Hash"/>, <see cref="PartitioningMethod.ObjectType"/>; False for the other.</returns>
		public override bool SupportsPartitioningMethod(PartitioningMethod partitioningMethod, bool emulated) {
			// The answer depends only on the method: the same four methods are reported for native
			// and emulated partitioning. Any other method value returns false.
			switch (partitioningMethod) {
				case PartitioningMethod.Range:
				case PartitioningMethod.List:
				case PartitioningMethod.Hash:
				case PartitioningMethod.ObjectType:
					return true; 
			}
			return false;
		}
		#endregion
		
        #region Various database parameters (limitations, required features)

		/// <summary>
		/// Returns false.
		/// </summary>
		public override bool RequiresExplicitJoinOrder { get { return false; } }

		/// <summary>
		/// Returns <see langword="true"/>.
		/// </summary>
		public override bool PrimaryKeyCanBeClustered { get { return true; } }

		/// <summary>
		/// Returns 240000000.
		/// </summary>
		public override int QueryLength { get { return 240000000; } }

		/// <summary>
		/// Returns 1000.
		/// </summary>
		public override int QueryComparisonsLimit { get { return 1000; } }

		/// <summary>
		/// Returns 128.
		/// </summary>
		public override int DatabaseNameLength { get { return 128; } }

		/// <summary>
		/// Returns 128.
		/// </summary>
		public override int IdentifierLength { get { return 128; } }

		/// <summary>
		/// Returns 8060.
		/// </summary>
		public override int RowLength { get { return 8060; } }

		/// <summary>
		/// Returns false.
		/// </summary>
		public override bool RowLengthIncludesVarDataTypes { get { return false; } }

		/// <summary>
		/// Returns 900.
		/// </summary>
		public override int IndexLength { get { return 900; } }

		/// <summary>
		/// Returns 440.
		/// </summary>
		public override int IndexedStringPartLength { get { return 440; } }

		/// <summary>
		/// Returns 16.
		/// </summary>
		public override int IndexColumns { get { return 16; }}

        #endregion

        #region SQL types support in terms of length and bits count

		/// <summary>
		/// Returns 4000.
		/// </summary>
		public override int CharLength { get { return 4000; } }

		/// <summary>
		/// Returns 8000.
		/// </summary>
		public override int AnsiCharLength { get { return 8000; } }

		/// <summary>
		/// Returns 8000.
		/// </summary>
		public override int BinaryLength { get { return 8000; } }

		/// <summary>
		/// Returns 4000.
		/// </summary>
		public override int VarCharLength { get { return 4000; } }

		/// <summary>
		/// Returns 8000.
		/// </summary>
		public override int AnsiVarCharLength { get { return 8000; } }

		/// <summary>
		/// Returns 8000.
		/// </summary>
		public override int VarBinaryLength { get { return 8000; } }

		/// <summary>
		/// Returns 1073741823.
		/// </summary>
		public override int TextLength { get { return 1073741823; } }

		/// <summary>
		/// Returns 2147483647.
		/// </summary>
		public override int AnsiTextLength { get { return int.MaxValue; } }

		/// <summary>
		/// Returns 2147483647.
		/// </summary>
		public override int ImageLength { get { return int.MaxValue; } }

		/// <summary>
		/// Returns 64.
		/// </summary>
		public override int IndentityBits { get { return 64; } }
		
		/// <summary>
		/// Returns 64.
		/// </summary>
		public override int Int64Bits { get { return 64; } }

        #endregion

        #region Various database parameters (behavior ones)

		/// <summary>
		/// Returns false.
		/// </summary>
		public override bool EmptyStringIsNull { get { return false; }}

		/// <summary>
		/// Returns <see langword="false"/>.
		/// </summary>
		public override bool EmptyBlobIsNull { get { return false; } }

		/// <summary>
		/// Returns 32.
		/// </summary>
		public override int NestedSubqueries { get { return 32; }}

		/// <summary>
		/// Returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsNamedParameters { get { return true; } }
		
		/// <summary>
		/// Returns @.
		/// </summary>
		public override string ParameterPrefix { get { return "@"; } }
		
		/// <summary>
		/// Returns <see langword="true"/>.
		/// </summary>
		public override bool UseParameterPrefixInParameterName { get { return true; } }
		
		/// <summary>
		/// Returns <see langword="false"/>.
		/// </summary>
		public override bool AutomaticallyAssignsTransactionToCommand { get { return false; } }
        #endregion

		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		public override bool SupportsUpgrade { get { return true; } }

		/// <summary>
		/// All limits here are constants. Only the full-text, native partitioning and SqlType
		/// answers consult the server version. IdentifierLength 128 makes NamingManager's
		/// DifferentialNameMaxLength 128 / 2 - 10 = 54.
		/// </summary>
		public MSSQLInfo(Driver driver) : base(driver) {}
	}

	#endregion
}

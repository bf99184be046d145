using System;
using DO=DataObjects.NET;
using DataObjects.NET.Database;

namespace DataObjects.NET.Database {
	#region Info

	/// <summary>
	/// Information about database driver.
	/// </summary>
	public abstract class Info : MarshalByRefObject {
		/// <summary>
		/// The driver this description belongs to. RdbmsVersion and the protected Driver property
		/// read through it on every call. The reported version is therefore whatever the driver
		/// reports at that moment, not a value captured at construction.
		/// </summary>
		private Driver driver;

        #region Miscellaneous

		/// <summary>
		/// Type of target database (MSSQL, Oracle etc.).
		/// </summary>
		public abstract string Type { get; }
		/// <summary>
		/// Description of this database driver (in English).
		/// </summary>
		public abstract string Description { get; }
		/// <summary>
		/// Company that has developed this database driver.
		/// </summary>
		public abstract string Company { get; }

		/// <summary>
		/// Database client version information.
		/// </summary>
		public Version RdbmsVersion { get { return driver.RdbmsVersion; }}

		#endregion

        #region Supports* properties

		/// <summary>
		/// True if the database can participate in the distributed transaction.
		/// </summary>
		public abstract bool SupportsEnlist { get; }
		/// <summary>
		/// True if the database can rollback the transaction to savepoint during
		/// participation in the distributed transaction.
		/// </summary>
		public abstract bool SupportsSavepointsWhenEnlisted { get; }
		/// <summary>
		/// True if the database supports unicode data types and comparison.
		/// </summary>
		public abstract bool SupportsUnicode { get; }
		/// <summary>
		/// True if the database supports one-byte per character character sets.
		/// </summary>
		public abstract bool SupportsNonUnicode { get; }
		/// <summary>
		/// True if the database supports one-byte character encoding and collations.
		/// </summary>
		public abstract bool SupportsCollations { get; }
		/// <summary>
		/// True if the database drivers supports batching commands (commands separated by semicolon).
		/// </summary>
		public abstract bool SupportsBatches { get; }
		/// <summary>
		/// True if the database drivers accepts square brackets as delimiters.
		/// </summary>
		public abstract bool SupportsSquareBrackets { get; }
		/// <summary>
		/// True if the database driver supports full-text indexing (either through 'contains' clause or otherwise).
		/// </summary>
		public abstract bool SupportsFullTextIndexing { get; }
		/// <summary>
		/// True if the database drivers supports constraints.
		/// </summary>
		public abstract bool SupportsConstraints { get; }
		/// <summary>
		/// True if the database drivers supports Int64 field type.
		/// </summary>
		public abstract bool SupportsInt64 { get; }
		/// <summary>
		/// True if the database drivers supports Guid field type.
		/// </summary>
		public abstract bool SupportsGuid { get; }
		/// <summary>
		/// True if the database drivers supports real Boolean field type (not a native simulation).
		/// </summary>
		public abstract bool SupportsRealBoolean { get; }		
		/// <summary>
		/// True if the database drivers supports foreign key constraints.
		/// </summary>
		public abstract bool SupportsForeignKeyConstraints { get; }
		/// <summary>
		/// True if the database drivers supports clustered indexes.
		/// </summary>
		public abstract bool SupportsClusteredIndexes { get; }
		/// <summary>
		/// True if the database driver supports versionizing extension.
		/// </summary>
		public abstract bool SupportsVersionizing { get; }
		/// <summary>
		/// True if the driver has the speed optimized version of versionizing extension.
		/// </summary>
		public abstract bool SupportsSpeedOptimizedVersionizing { get; }
		/// <summary>
		/// True if the database driver supports emulated partitioning.
		/// </summary>
		public abstract bool SupportsEmulatedPartitioning { get; }
		/// <summary>
		/// True if the database driver supports specifed SQL data type.
		/// </summary>
		/// <param name="type">The <see cref="SqlType"/> to check.</param>
		/// <returns>Requested sql type.</returns>
		public abstract bool SupportsSqlType(SqlType type);
		/// <summary>
		/// True if the database driver supports specifed partitioning method (can create tables partitioned by this method).
		/// </summary>
		/// <param name="partitioningMethod">The <see cref="PartitioningMethod"/> to check.</param>
		/// <param name="emulated">Type of the partitioning to check: native or emulated.</param>
		/// <returns>Requested partitioning method.</returns>
		public abstract bool SupportsPartitioningMethod(PartitioningMethod partitioningMethod, bool emulated);
		/// <summary>
		/// True if the database driver supports clustered partitioning.
		/// </summary>
		public abstract bool SupportsNativePartitioning {get;}

        #endregion
        #region Various database parameters (limitations, required features)

		/// <summary>
		/// True if the database requires explicit join order when building joins.
		/// </summary>
		public abstract bool RequiresExplicitJoinOrder { get; }
		/// <summary>
		/// True if the primary key of the table can be clustered index.
		/// </summary>
		public abstract bool PrimaryKeyCanBeClustered {get;}
		/// <summary>
		/// Maximal query length in bytes.
		/// </summary>
		public abstract int QueryLength { get; }
		/// <summary>
		/// Maximal length of the comparisons list in "WHERE" section of the query.
		/// </summary>
		public abstract int QueryComparisonsLimit { get; }
		/// <summary>
		/// Maximal length of the database name (and all identifiers).
		/// </summary>
		public abstract int DatabaseNameLength { get; }
		/// <summary>
		/// Maximal length of the identifier.
		/// </summary>
		public abstract int IdentifierLength { get; }
		/// <summary>
		/// Maximal length of the table row in bytes.
		/// </summary>
		public abstract int RowLength { get; }
		/// <summary>
		/// True if variable length data types are included in the maximal row length.
		/// </summary>
		public abstract bool RowLengthIncludesVarDataTypes { get; }
		/// <summary>
		/// Maximal length of the index in bytes.
		/// </summary>
		public abstract int IndexLength { get; }
		/// <summary>
		/// Length of the part of variable length string that index can accept.
		/// </summary>
		public abstract int IndexedStringPartLength { get; }
		/// <summary>
		/// Maximal amount of the columns in index.
		/// </summary>
		public abstract int IndexColumns { get; }

        #endregion
        #region SQL types support in terms of length and bits count

		/// <summary>
		/// Maximal length of the <see cref="SqlType.Char"/> SQL type.
		/// </summary>
		public abstract int CharLength { get; }
		/// <summary>
		/// Maximal length of the <see cref="SqlType.AnsiChar"/> SQL type.
		/// </summary>
		public abstract int AnsiCharLength { get; }
		/// <summary>
		/// Maximal length of the <see cref="SqlType.Binary"/> SQL type.
		/// </summary>
		public abstract int BinaryLength { get; }
		/// <summary>
		/// Maximal length of the <see cref="SqlType.VarChar"/> SQL type.
		/// </summary>
		public abstract int VarCharLength { get; }
		/// <summary>
		/// Maximal length of the <see cref="SqlType.AnsiVarChar"/> SQL type.
		/// </summary>
		public abstract int AnsiVarCharLength { get; }
		/// <summary>
		/// Maximal length of the <see cref="SqlType.VarBinary"/> SQL type.
		/// </summary>
		public abstract int VarBinaryLength { get; }
		/// <summary>
		/// Maximal length of the <see cref="SqlType.Text"/> SQL type.
		/// </summary>
		public abstract int TextLength { get; }
		/// <summary>
		/// Maximal length of the <see cref="SqlType.AnsiText"/> SQL type.
		/// </summary>
		public abstract int AnsiTextLength { get; }
		/// <summary>
		/// Maximal length of the <see cref="SqlType.Image"/> SQL type.
		/// </summary>
		public abstract int ImageLength { get; }
		/// <summary>
		/// Identity bits count. DO supports Int32, Int16 and Guid identity fields.
		/// </summary>
		public abstract int IndentityBits { get; }
		/// <summary>
		/// Available Int64 bits.
		/// </summary>
		public abstract int Int64Bits { get; }
		/// <summary>
		/// Minimal value of Doubel field.
		/// </summary>
		public virtual double DoubleMinValue { get { return Double.MinValue; } }
		/// <summary>
		/// Maximal value of Doubel field.
		/// </summary>
		public virtual double DoubleMaxValue { get { return Double.MaxValue; } }

		#endregion

        #region Various database parameters (behavior ones)

		/// <summary>
		/// True if "empty string" and \0 are equivalent to NULL value.
		/// </summary>
		public abstract bool EmptyStringIsNull { get; }
		/// <summary>
		/// True if empty <see cref="DataObjects.NET.BlobBase"/> is equivalent to NULL value.
		/// </summary>
		public abstract bool EmptyBlobIsNull { get; }
		/// <summary>
		/// Maximal depth of nested subqueries.
		/// </summary>
		public abstract int NestedSubqueries { get; }
		/// <summary>
		/// True if the driver supports named parameters sending.
		/// </summary>
		public abstract bool SupportsNamedParameters { get; }
		/// <summary>
		/// Prefix to use when the driver recognize a parameter when it is sent to the database.
		/// </summary>
		public abstract string ParameterPrefix { get; }
		/// <summary>
		/// True if <see cref="ParameterPrefix"/> is needed in the parameter name.<br/>
		/// For example, if the parameter name in the query is @p1,<br/>
		/// then the <i>@</i> in the query will be replaced with the <i>?</i> and
		///  this flag has meaning.<br/><br/>
		/// If this flag is <see langword="true" />, 
		/// then <see cref="DataObjects.NET.Database.QueryParameter.Name"/> will be @p1,
		/// otherwise it will be p1.
		/// </summary>
		public abstract bool UseParameterPrefixInParameterName { get; }
		/// <summary>
		/// Determines whether the transaction implementation automatically assigns commands to the active transaction
		/// or it should be done explicitly by DataObjects.NET.
		/// </summary>
		public abstract bool AutomaticallyAssignsTransactionToCommand { get; }

        #endregion

		/// <summary>
		/// True if this driver supports upgrading.
		/// </summary>
		public virtual bool SupportsUpgrade { get { return false; } }

        /// <summary>
        /// The <see cref="DataObjects.NET.Database.Driver"/> this class is bound to.
        /// </summary>
        protected Driver Driver { get { return driver; } }

		/// <summary>
		/// Subclasses describe one backend. Most members are abstract and answer with fixed limits
		/// or flags. The virtual ones default to the full Double range and to no upgrade support.
		/// Generated names are sized from these values: NamingManager shortens identifiers to
		/// IdentifierLength and derives its partition name budget from it. Changing
		/// IdentifierLength therefore changes every long generated name and where its hash sits.
		/// The class derives from MarshalByRefObject, so a caller in another application domain
		/// holds a proxy, and each property read is a remote call.
		/// </summary>
		public Info(Driver driver)
		{
			// Stored as given. Every member that reads the driver, starting with RdbmsVersion,
			// depends on this reference.
			this.driver = driver;
		}
	}

	#endregion
}

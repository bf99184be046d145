using System;

namespace DataObjects.NET.Database.Drivers.SAPDB
{
	/// <summary>
	/// Defines SAP DB driver specific information about database,
	/// e.g. maximum width of a query.
	/// </summary>
	public class SAPDBInfo : Info
	{
		// Properties

		/// <summary>	
		/// Name of the driver. For example "MSSQL".
		/// </summary>
		public override string Type
		{
			get { return "SAPDB"; }
		}
			
		/// <summary>	
		/// Description of the driver and/or the company.
		/// </summary>
		public override string Description
		{
			get 
			{
				return @"SAP DB database driver for DataObjects.NET";
			}
		}
		
		/// <summary>	
		/// Company name.
		/// </summary>
		public override string Company
		{
			get { return "Lanlafen.com, INLINE"; }
		}
	
		/// <summary>
		/// Does driver support enlisting into transactions?
		/// </summary>
		public override bool SupportsEnlist 
		{
			get 
			{
				// Commands are not enlisted into transactions, so savepoints under enlistment are
				// also unsupported.
				return false;
			} 
		}

		/// <summary>
		/// Savepoints may be used if they are enlisted into the transactions?
		/// </summary>
		public override bool SupportsSavepointsWhenEnlisted
		{
			get 
			{
				return false;
			}
		}
	
		/// <summary>
		/// Does driver support unicode characters?
		/// </summary>
		public override bool SupportsUnicode 
		{
			get { return true; }
		}
		
		/// <summary>
		/// Does driver support non unicode characters?
		/// </summary>
		public override bool SupportsNonUnicode
		{
			get { return true; }
		}
		
		/// <summary>
		/// Does driver support collations?
		/// </summary>
		public override bool SupportsCollations 
		{
			get { return false; }
		}
		
		/// <summary>
		/// Does driver support batch requests?
		/// </summary>
		public override bool SupportsBatches 
		{
			// Statements are sent one at a time, with no batching.
			get { return false; }
		}
		
		/// <summary>
		/// Does driver support square brackets in the identifiers?
		/// </summary>
		public override bool SupportsSquareBrackets 
		{
			// Identifiers must not be quoted with square brackets.
			get { return false; }
		}

		/// <summary>
		/// Does driver support full-text ("contains") indexing?
		/// </summary>
		public override bool SupportsFullTextIndexing 
		{ 
			get{return false;}
		}

		/// <summary>
		/// Does driver support "CHECK" constraints?
		/// </summary>
		public override bool SupportsConstraints
		{
			get { return false;}
		}
		
		/// <summary>
		/// Does driver support Int64 data type?
		/// </summary>
		public override bool SupportsInt64
		{
			get { return true; }
		}
		
		/// <summary>	
		/// Does driver support GUID data type?
		/// </summary>
		public override bool SupportsGuid
		{
			// GUID values need another column type, because there is no native GUID type.
			get { return false; }
		}
		
		/// <summary>
		/// Does driver support boolean type? E.g. "bit" of Microsoft SQL Server.
		/// </summary>
		public override bool SupportsRealBoolean
		{
			get { return true; }
		}
		
		/// <summary>
		/// Does driver support constraints between tables?
		/// </summary>
		public override bool SupportsForeignKeyConstraints
		{
			// Foreign key constraints between tables are not created.
			get { return false; }
		}

		/// <summary>
		/// Does driver support clustered(unique) indexes?
		/// </summary>
		public override bool SupportsClusteredIndexes
		{
			get { return true; }
		}

		/// <summary>
		/// Does driver support versionizing?
		/// </summary>
		public override bool SupportsVersionizing
		{
			get { return false; }
		}

		/// <summary>
		/// Does driver requires to specify join type (INNER, LEFT, RIGHT) 
		/// before joined table?
		/// </summary>
		public override bool RequiresExplicitJoinOrder
		{
			get { return false; }
		}

		/// <summary>
		/// Primary key can be a clustered index?
		/// </summary>
		public override bool PrimaryKeyCanBeClustered
		{
			// Clustered indexes are supported, but the primary key cannot be the clustered one.
			get { return false; }
		}

		/// <summary>
		/// Length of query in characters.
		/// </summary>
		public override int QueryLength
		{
			get
			{
				// Query text length limit in characters; longer generated statements have to be
				// split.
				return 64000;
			}
		}

		/// <summary>
		/// Limit of comparisons in query.
		/// </summary>
		public override int QueryComparisonsLimit
		{
			get
			{
				// Query comparisons limit, at most 1000 per query.
				return 1000;
			}
		}

		/// <summary>
		/// Length of database name in bytes. 
		/// </summary>
		public override int DatabaseNameLength
		{
			// Database names are limited to 8 bytes.
			get { return 8; }
		}

		/// <summary>
		/// Length of each identifier used within database in bytes.
		/// </summary>
		public override int IdentifierLength
		{
			get
			{
				// Table, column and sequence names share this 32-byte limit.
				return 32;
			}
		}

		/// <summary>
		/// Row length in bytes.
		/// </summary>
		public override int RowLength
		{
			get
			{
				return 8088;
			}
		}

		/// <summary>
		/// Row length limit of 8088 bytes counts variable-length columns too, so varchar and
		/// varbinary columns use up row space at their declared maximum.
		/// </summary>
		public override bool RowLengthIncludesVarDataTypes
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// Index length in bytes.
		/// </summary>
		public override int IndexLength
		{
			// Index length limit in bytes: 1024 bytes could hold four string parts at the 254-byte
			// cap below (4 x 254 = 1016).
			get
			{
				return 1024;
			}
		}

		/// <summary>
		/// Bytes in index for one column.
		/// </summary>
		public override int IndexedStringPartLength
		{
			get
			{
				// Each string column in an index is capped at 254 bytes.
				return 254;
			}
		}

		/// <summary>
		/// Columns in index.
		/// </summary>
		public override int IndexColumns
		{
			get
			{
				return 16;
			}
		}

		/// <summary>
		/// Max length of column of 'char' type.
		/// </summary>
		public override int CharLength
		{
			get
			{
				// Unicode char columns allow half the length of ansi ones (4000 against 8000).
				return 4000;
			}
		}

		/// <summary>
		/// Max length of column of 'ansi(i.e. not unicode) char' type.
		/// </summary>
		public override int AnsiCharLength
		{
			get
			{
				return 8000;
			}
		}

		/// <summary>
		/// Max length of column of 'binary' type.
		/// </summary>
		public override int BinaryLength
		{
			get
			{
				return 8000;
			}
		}

		/// <summary>
		/// Max length of column of 'varchar' type.
		/// </summary>
		public override int VarCharLength
		{
			get
			{
				return 4000;
			}
		}

		/// <summary>
		/// Max length of column of 'ansi(i.e. not unicode) varchar' type.
		/// </summary>
		public override int AnsiVarCharLength
		{
			get
			{
				return 8000;
			}
		}

		/// <summary>
		/// Max length of column of 'int' type in bits.
		/// </summary>
		public override int Int64Bits
		{
			get
			{
				return 64;
			}
		}

		/// <summary>
		/// Max length of column of 'identifier' type.
		/// </summary>
		public override int IndentityBits
		{
			get
			{
				return 64;
			}
		}

		/// <summary>
		/// Max length of column of 'blob' type.
		/// </summary>
		public override int VarBinaryLength
		{
			get
			{
				return 8000;
			}
		}

		/// <summary>
		/// Max length of column of 'text' type.
		/// </summary>
		public override int TextLength
		{
			get
			{
				// Text, ansi text and image columns only have the Int32 range as a length limit.
				return Int32.MaxValue;
			}
		}

		/// <summary>
		/// Max length of column of 'ansi text' type.
		/// </summary>
		public override int AnsiTextLength
		{
			get
			{
				return Int32.MaxValue;
			}
		}

		/// <summary>
		/// Max length of column of 'image' type.
		/// </summary>
		public override int ImageLength
		{
			get
			{
				return Int32.MaxValue;
			}
		}

		/// <summary>
		/// Is empty string being converted to null by database?
		/// </summary>
		public override bool EmptyStringIsNull
		{
			get
			{
				// Empty strings and empty blobs are kept as they are, not turned into null.
				return false;
			}
		}
		
		/// <summary>
		/// Is empty blob being converted to null by database?
		/// </summary>
		public override bool EmptyBlobIsNull
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The greatest nesting level for subqueries.
		/// </summary>
		public override int NestedSubqueries
		{
			get
			{
				return 128;
			}
		}

		/// <summary>
		/// Is driver support named parameters?
		/// </summary>
		public override bool SupportsNamedParameters
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating the prefix that can be used to
		/// represent a parameter in a query.
		/// </summary>
		/// <returns><see cref="string"/>.</returns>
		public override string ParameterPrefix
		{
			get
			{
				// Parameters are marked with "?" and bound by position, because named parameters
				// are not supported here.
				return "?";
			}
		}

		/// <summary>
		/// Does <see cref="ParameterPrefix"/> must be used in the parameter name?
		/// </summary>
		public override bool UseParameterPrefixInParameterName
		{
			// The "?" prefix also stays on the parameter name given to the command object.
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// If transaction is assigned to the connection,
		/// do we need to inform our command object about this for our commands to execute?
		/// </summary>
		public override bool AutomaticallyAssignsTransactionToCommand
		{
			// Commands are not given the transaction automatically, so each command must have it
			// set explicitly.
			get { return false; }
		}
		
		// Constructors

		/// <inheritdoc/>		
		public SAPDBInfo(Driver driver) : base(driver)
		{

		}
	}
}

/*
 * Answers capability queries for the database driver: each property returns a fixed constant that
 * tells the framework which features, SQL types and size limits the target database offers. The
 * framework reads these values rather than probing the server, so changing one changes what it
 * expects of this driver. Only the constructor touches the driver, copying its reported version
 * into a field.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

using DataObjects.NET;
using DataObjects.NET.Database;
using Oracle.DataAccess.Client;

#pragma warning disable 1591

namespace DataObjects.NET.Database.Drivers.NativeOracle 
{
	public class OracleInfo : Info {
		private readonly Version version;

		public override string        Type { get {return "NativeOracle";} }

		public override string Description { get {return "Native Oracle database driver for DataObjects.NET";} }

		public override string     Company { get {return "Lanlafen.example, Contoso";} }

		
		/// <summary>
		/// Enlisting in external transactions is reported as unavailable, so savepoints while
		/// enlisted are reported as unavailable too.
		/// </summary>
		public override bool  SupportsEnlist { get {return false;} }


		public override bool  SupportsSavepointsWhenEnlisted { get {return false;} }
		
		public override bool  SupportsUnicode { get {return true;} }

		public override bool  SupportsNonUnicode { get {return true;} }
		
		public override bool  SupportsCollations { get {return false;} }

		public override bool  SupportsBatches { get {return true;} }

		public override bool  SupportsSquareBrackets { get {return false;} }

		public override bool  SupportsFullTextIndexing { get {return false;} }

		public override bool  SupportsConstraints { get {return false;} }
		
		public override bool  SupportsInt64 { get {return true;} }

		public override bool  SupportsGuid { get {return false;} }
		
		public override bool SupportsRealBoolean { get {return false;} }

		public override bool SupportsForeignKeyConstraints { get {return false;} }
		
	
		public override bool SupportsClusteredIndexes { get {return false;} }

		public override bool SupportsVersionizing              { get { return false; } }


		/// <summary>
		/// Each query is a lookup: the three types matched below share one false result, and every
		/// other type falls through to true.
		/// </summary>
		public override bool SupportsSqlType(SqlType type) 
		{
			switch (type) {
				
				// we don't support long strings because for search index support we must use
				// specially crafted select which doesn't work for LOB
				case SqlType.LongString:
				case SqlType.LongAnsiString:

				// we don't support these because our specially crafted select which
				// doesn't work for LOB
				case SqlType.Serializable:
					return false;
			}

			// Any other SqlType value counts as supported, even one that no case names.
			return true;
		}
		
		public override bool RequiresExplicitJoinOrder { get {return false;} }

		public override bool PrimaryKeyCanBeClustered { get {return false;} }

		public override int QueryLength { get {return 64000;} }
		
		public override int QueryComparisonsLimit { get {return 1000;} }
		

		public override int DatabaseNameLength { get {return 8;} }

		public override int IdentifierLength { get {return 30;} }

		public override int RowLength { get {return 2000000;} }
		
		public override bool RowLengthIncludesVarDataTypes { get {return true;} }

		public override int IndexLength { get {return 2048;} }

		public override int IndexedStringPartLength { get {return 2000;} }
		
		public override int IndexColumns { get {return 32;} }
		

		public override int  CharLength { get {return    2000;} }
		
		public override int  AnsiCharLength { get {return    2000;} }

		public override int  BinaryLength { get {return    2000;} }
		
		public override int  VarCharLength { get {return    4000;} }

		public override int  AnsiVarCharLength { get {return    4000;} }

		public override int  VarBinaryLength { get {return    2000;} }
		
		/// <summary>
		/// The three unbounded kinds report int.MaxValue, meaning no length cap, unlike the 2000
		/// and 4000 limits on the fixed and variable types above.
		/// </summary>
		public override int  TextLength { get {return int.MaxValue;} }
		
		public override int  AnsiTextLength { get {return int.MaxValue;} }
		
		public override int  ImageLength { get {return int.MaxValue;} }
		
		public override int  IndentityBits { get {return 64;} }

		public override int  Int64Bits { get {return 64;} }

		/// <summary>
		/// Empty strings and empty blobs are reported as equivalent to null, so a stored "" reads
		/// back as null.
		/// </summary>
		public override bool  EmptyStringIsNull { get {return true;} }
		
		public override bool  EmptyBlobIsNull { get {return true;} }

		public override int NestedSubqueries { get {return 255;} }

		public override bool SupportsNamedParameters { get { return true; } } 

		/// <summary>
		/// SQL text refers to parameters with a colon prefix, while
		/// UseParameterPrefixInParameterName reports that the parameter's own name is given without
		/// it.
		/// </summary>
		public override string ParameterPrefix { get { return ":"; } }
		
		public override bool UseParameterPrefixInParameterName { get { return false; } }

		public override bool AutomaticallyAssignsTransactionToCommand { get { return true; } }

		public override double DoubleMinValue { get {return float.MinValue;} }
		
		public override double DoubleMaxValue { get {return float.MaxValue;} }
		
		/// <summary>
		/// The version is read once here, so this instance keeps the value the driver reported at
		/// construction.
		/// </summary>
		public OracleInfo(Driver driver) : base(driver) 
		{
			version = driver.RdbmsVersion;
		}
	}
}

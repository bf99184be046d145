/*
 * Adapts the persistence framework's generic database utilities to Firebird by overriding the base
 * Utils hooks. Type and collation names feed schema generation, and CompareColumnTypes drives
 * schema comparison. ConvertParameter and ConvertToStorageValue share one widening rule: sbyte to
 * Int16, ushort to Int32 and uint to Int64. That rule keeps a parameter's declared DbType
 * consistent with the value stored in it. SubstituteException turns one Firebird error code into
 * the framework's DeadlockException so callers can handle it without knowing the driver.
 */
using System;
using System.Data;

using DataObjects.NET.Database.Drivers;
using DataObjects.NET.Exceptions;
using FirebirdSql.Data.FirebirdClient;
using System.Globalization;
using System.Reflection;
using System.Data.Common;

using FbConnection=FirebirdSql.Data.FirebirdClient.FbConnection;
namespace DataObjects.NET.Database.Drivers.Firebird
{
	/// <summary>
	/// FirebirdUtils.
	/// </summary>
  public class FirebirdUtils : Utils
  {
    /// <summary>
    /// Each unsigned type maps to a numeric with more digits than its maximum, e.g. UInt32 up to
    /// 4294967295 fits numeric(11,0). Decimal and the char/varchar names carry a {0} placeholder,
    /// so those strings are patterns still to be formatted with a size. Unlisted types (UInt64,
    /// GUID, Variant) throw.
    /// </summary>
    public override string GetSqlTypeName(SqlType sqlType)
    {
      switch (sqlType)
      {
        case SqlType.Boolean:
          return "numeric(1,0)";
        case SqlType.SByte:
          return "numeric(3,0)";
        case SqlType.Byte:
          return "numeric(4,0)";
        case SqlType.Int16:
        case SqlType.SmallInt:
          return "smallint";
        case SqlType.UInt16:
        case SqlType.UnsignedSmallInt:
          return "numeric(6,0)";
        case SqlType.Int32:
          return "int";
        case SqlType.UInt32:
          return "numeric(11,0)";
        case SqlType.Int64:
          return "bigint";
        case SqlType.Decimal:
          return "decimal({0})";
        case SqlType.Float:
          return "float";
        case SqlType.Double:
          return "double precision";
        case SqlType.SmallMoney:
          return "numeric(6,4)";
        case SqlType.Money:
          return "numeric(15,4)";
        case SqlType.SmallDateTime:
        case SqlType.DateTime:
          return "timestamp";
        case SqlType.TimeStamp:
          return "timestamp";
        case SqlType.AnsiChar:
          return "char({0}) character set ISO8859_1";
        case SqlType.AnsiVarChar:
          return "varchar({0}) character set ISO8859_1";
        case SqlType.AnsiText:
        case SqlType.AnsiVarCharMax:
          return "blob sub_type 1 character set ISO8859_1";
        case SqlType.Char:
          return "char({0}) character set UNICODE_FSS";
        case SqlType.VarChar:
          return "varchar({0}) character set UNICODE_FSS";
        case SqlType.Text:
        case SqlType.VarCharMax:
          return "blob sub_type 1 character set UNICODE_FSS";
        case SqlType.Binary:
          return "blob sub_type -1";
        case SqlType.Image:
          return "blob sub_type -2";
        case SqlType.VarBinary:
        case SqlType.VarBinaryMax:
          return "blob";
        default:
          throw new ArgumentException("Unknown (or unsupported) SQL type.", "sqlType");
      }
    }

		/// <summary>
		/// SmallInt is reported as Int16 and UnsignedSmallInt as Int32, matching their smallint and
		/// numeric(6,0) columns; every other type keeps the base mapping.
		/// </summary>
		public override System.Data.DbType GetDbType(SqlType sqlType)
		{
			switch (sqlType)
			{
				case SqlType.SmallInt:
					return DbType.Int16;
				case SqlType.UnsignedSmallInt:
					return DbType.Int32;
				default:
					return base.GetDbType(sqlType);
			}
		}

    /// <summary>
    /// Only Unicode selects UNICODE_FSS; every other non-default collation falls back to ISO8859_1,
    /// and the default value is rejected.
    /// </summary>
    public override string GetSqlCollationName(SqlCollation sqlCollation)
    {
      if (sqlCollation == default(SqlCollation))
        throw new ArgumentException("Unknown SQL collation.", "sqlCollation");
      if (sqlCollation == SqlCollation.Unicode)
        return "UNICODE_FSS";
      return "ISO8859_1";
    }

    /// <summary>
    /// Any name other than UNICODE_FSS, including ISO8859_1, comes back as the default collation.
    /// </summary>
    public override SqlCollation GetSqlCollation(string  name)
    {
      if (name == "UNICODE_FSS")
        return DataObjects.NET.SqlCollation.Unicode;
      return default(SqlCollation);
    }

    /// <summary>
    /// SmallInt and UnsignedSmallInt default to 0; every other type keeps the base default.
    /// </summary>
    public override string GetDefault(SqlType sqlType)
    {
      if (sqlType == SqlType.SmallInt || sqlType == SqlType.UnsignedSmallInt)
        return "0";
      return base.GetDefault (sqlType);
    }

    /// <summary>
    /// Builds a Firebird parameter by copying only the properties flagged as changed, so unflagged
    /// ones keep FbParameter's defaults.
    /// </summary>
    public override IDbDataParameter ConvertParameter(QueryParameter value)
    {
      FbParameter p = new FbParameter();
      QueryParameter.Properties properties = value.ChangedProperties;
      p.ParameterName = value.ParameterName;
      if (properties.HasFlag(QueryParameter.Properties.IsNullable))
        p.IsNullable = value.IsNullable;
      if (properties.HasFlag(QueryParameter.Properties.DbType))
      {
        // Widens the declared type by the same rule ConvertToStorageValue applies to the value, so
        // a UInt32 parameter is declared Int64 and receives a long.
        switch (value.DbType)
        {
          case DbType.SByte:
            p.DbType = DbType.Int16;
            break;
          case DbType.UInt16:
            p.DbType = DbType.Int32;
            break;
          case DbType.UInt32:
            p.DbType = DbType.Int64;
            break;
          default:
            p.DbType = value.DbType;
            break;
        }
      }
      if (properties.HasFlag(QueryParameter.Properties.Precision))
        p.Precision = value.Precision;
      if (properties.HasFlag(QueryParameter.Properties.Scale))
        p.Scale = value.Scale;
      if (properties.HasFlag(QueryParameter.Properties.Size))
        p.Size = value.Size;
      if (properties.HasFlag(QueryParameter.Properties.Value))
        p.Value = this.ConvertToStorageValue(value.Value);


      return p;
    }

    /// <summary>
    /// Wraps each name in double quotes and joins them by dots, e.g. Order becomes "Order".
    /// </summary>
    public override string QuoteIdentifier(params string[] names)
    {
      return '\"' + string.Join("\".\"", names) + '\"';
    }

    /// <summary>
    /// Quotes table and column separately, e.g. T and C give "T"."C".
    /// </summary>
    public string QuoteDoubleIdentifier(string table, string name)
    {
      return '\"' + table + "\".\"" + name + '\"';
    }

    /// <summary>
    /// Only an FbException with this error code is wrapped in DeadlockException with the original
    /// as its inner cause; everything else is returned unchanged.
    /// </summary>
    public override Exception SubstituteException(Exception e)
    {
      FbException fbe = e as FbException;
      if (fbe != null)
      {
        if (fbe.ErrorCode==335544336)
          return new DeadlockException(e);
      }
      return e;
    }

    /// <summary>
    /// Returns 0 or 1 for the two handled families and 2 otherwise. Two blob-backed types give 0 if
    /// identical and 1 if not, e.g. Text against VarBinary gives 1. A TimeStamp first column
    /// compared with DateTime or TimeStamp gives 1 only when nullability differs. Any other pair,
    /// even Int32 with Int32, gives 2.
    /// </summary>
    public override int CompareColumnTypes(DataObjects.NET.DatabaseModel.Column first, DataObjects.NET.DatabaseModel.Column second)
    {
      if ((first.SqlType == SqlType.Text |
        first.SqlType == SqlType.AnsiText |
        first.SqlType == SqlType.VarBinary |
        first.SqlType == SqlType.Image |
        first.SqlType == SqlType.Binary)
        && (second.SqlType == SqlType.Text |
        second.SqlType == SqlType.AnsiText |
        second.SqlType == SqlType.VarBinary |
        second.SqlType == SqlType.Image |
        second.SqlType == SqlType.Binary))
        return (first.SqlType != second.SqlType) ? 1 : 0;
      else if (first.SqlType == DataObjects.NET.SqlType.TimeStamp
        && (second.SqlType == DataObjects.NET.SqlType.DateTime || second.SqlType == DataObjects.NET.SqlType.TimeStamp))
        return (first.Nullable != second.Nullable) ? 1 : 0;
      else
        return 2;
    }

    /// <summary>
    /// Writes the value as a Firebird literal: strings and timestamps quoted, numbers with a dot,
    /// booleans as 1 or 0 (Boolean columns are numeric(1,0)).
    /// </summary>
    public override string ConvertToSqlLiteral(object value)
    {
      if (value == null)
        return "null";
      if (value is DateTime)
        return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffff", CultureInfo.InvariantCulture) + "'";
      if (value is string)
        return QuoteString((string)value);
      if (value is bool)
        return ((bool)value) ? "1" : "0";
      return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Converts <see cref="ColumnValue"/> value to value for storage. That method must handle all unsigned
    /// types and translate them to own signed storage equivalents (e.g. <see cref="UInt32"/> to <see cref="Int64"/>).
    /// </summary>
		public override object ConvertToStorageValue(object value)
		{
			// A null value passes through unchanged.
			if (value != null)
			{
        Type type = value.GetType();
				// An enum is classified by its underlying type, so an enum based on uint is
				// widened to Int64 like a plain uint.
				if (typeof(Enum).IsAssignableFrom(type))
					type = Enum.GetUnderlyingType(type);

				if (type == typeof(sbyte))
				{
					// Each unsigned or small type is widened to a signed type wide enough to hold
					// its whole range, e.g. ushort 65535 becomes int 65535.
					value = Convert.ToInt16(value);
				}
				else if (type == typeof(ushort))
				{
					value = Convert.ToInt32(value);
				}
				else if (type == typeof(uint))
				{
					value = Convert.ToInt64(value);
				}
        else
        {
          // Types not widened here are left to the base conversion.
          value = base.ConvertToStorageValue(value);
				}
			}
      return value;
    }

    /// <summary>
    /// Passes the owning driver to the base utilities.
    /// </summary>
    public FirebirdUtils(Driver driver)
      : base(driver)
    {
    }
  }
}

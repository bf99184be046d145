/*
 * Adapts the generic database utilities to Microsoft SQL Server: it turns SqlType values into SQL
 * Server type names, DbTypes and default expressions, and turns collations into server names and
 * back. It also builds SqlParameter objects, converts values to storage form and SQL literals,
 * bracket-quotes identifiers and maps some SqlException numbers to framework exceptions. SByte and
 * the unsigned integer types are widened to the next signed type, or to decimal, in the same way
 * in GetDbType, ConvertParameter and ConvertToStorageValue. This keeps a parameter's declared type
 * in line with the value it carries. Cases not handled here fall through to the base Utils
 * methods.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

using DataObjects.NET.ObjectModel;

using ADO=System.Data.SqlClient;

namespace DataObjects.NET.Database.Drivers.MSSQL
{
  /// <summary>
  /// Maintains support for Microsoft SQL Server.
  /// </summary>
  public class MSSQLUtils
    : Utils
  {

    /// <inheritdocs/>
    /// <exception cref="ArgumentException">Specified <see cref="SqlType"/> is unknown.</exception>
    public override string GetSqlTypeName(SqlType sqlType)
    {
      // SByte and the unsigned types get a decimal precision wide enough for their whole range:
      // UInt64.MaxValue 18446744073709551615 has 20 digits, hence decimal(20).
      switch (sqlType) {
      case SqlType.Boolean:
        return "bit";
      case SqlType.SByte:
        return "decimal(3)";
      case SqlType.Byte:
        return "tinyint";
      case SqlType.Int16:
        return "smallint";
      case SqlType.UInt16:
        return "decimal(6)";
      case SqlType.Int32:
        return "int";
      case SqlType.UInt32:
        return "decimal(11)";
      case SqlType.Int64:
        return "bigint";
      case SqlType.UInt64:
        return "decimal(20)";
      case SqlType.Decimal:
        return "decimal";
      case SqlType.Float:
        return "real";
      case SqlType.Double:
        return "float";
      case SqlType.SmallMoney:
        return "smallmoney";
      case SqlType.Money:
        return "money";
      case SqlType.SmallDateTime:
        return "smalldatetime";
      case SqlType.DateTime:
        return "datetime";
      case SqlType.AnsiChar:
        return "char";
      case SqlType.AnsiVarChar:
        return "varchar";
      case SqlType.AnsiVarCharMax:
        return "varchar(max)";
      case SqlType.AnsiText:
        return "text";
      case SqlType.Char:
        return "nchar";
      case SqlType.VarChar:
        return "nvarchar";
      case SqlType.VarCharMax:
        return "nvarchar(max)";
      case SqlType.Text:
        return "ntext";
      case SqlType.Binary:
        return "binary";
      case SqlType.VarBinary:
        return "varbinary";
      case SqlType.VarBinaryMax:
        return "varbinary(max)";
      case SqlType.Image:
        return "image";
      case SqlType.Variant:
        return "sql_variant";
      case SqlType.TimeStamp:
        return "timestamp";
      case SqlType.GUID:
        return "uniqueidentifier";
      default:
        throw new ArgumentException("Unknown (or unsupported) SQL type.", "sqlType");
      }
    }

    /// <inheritdoc/>
    /// <exception cref="ArgumentException">Specified <see cref="SqlCollation"/> is unknown.</exception>
    public override string GetSqlCollationName(SqlCollation sqlCollation)
    {
      // Neutral is written as a binary Latin1 collation and None as an empty string. Any other
      // member's enum name is sent as the server collation name, so enum member names must match
      // SQL Server spelling.
      if (sqlCollation==SqlCollation.Unknown)
        throw new ArgumentException("Unknown SQL collation.", "sqlCollation");
      if (sqlCollation==SqlCollation.None)
        return "";
      if (sqlCollation==SqlCollation.Neutral)
        return "Latin1_General_BIN";
      return sqlCollation.ToString();
    }

    /// <inheritdoc/>
    public override SqlCollation GetSqlCollation(string name)
    {
      // "None" and "Neutral" are never produced by GetSqlCollationName, so they map to Unknown. ""
      // and "Latin1_General_BIN" reverse the None and Neutral mappings, and they are checked
      // before Enum.Parse so the binary name comes back as Neutral.
      if (name=="None")
        return SqlCollation.Unknown;
      if (name=="Neutral")
        return SqlCollation.Unknown;
      if (name=="")
        return SqlCollation.None;
      if (name=="Latin1_General_BIN")
        return SqlCollation.Neutral;
      // A name that is not an enum member makes Enum.Parse throw, and it is reported as Unknown
      // instead.
      try {
        return (SqlCollation) Enum.Parse(typeof (SqlCollation), name);
      } catch (Exception) {
        return SqlCollation.Unknown;
      }
    }

    /// <inheritdoc/>
    public override bool CompareSqlCollations(SqlCollation first, SqlCollation second)
    {
      // Neutral is emitted as Latin1_General_BIN, so the two count as equal in either order.
      if (first==SqlCollation.Neutral && second==SqlCollation.Latin1_General_BIN)
        return true;
      if (first==SqlCollation.Latin1_General_BIN && second==SqlCollation.Neutral)
        return true;
      return first==second;
    }

    /// <inheritdocs/>
    /// <remarks>
    /// The main difference is in interpretation unsigned 
    /// integer types as SQL decimal with equal precision.
    /// </remarks>
    /// <exception cref="ArgumentException">Specified <see cref="SqlType"/> is unknown.</exception>
    public override DbType GetDbType(SqlType sqlType)
    {
      // Each type is widened to a signed DbType that covers its range, for example UInt32 becomes
      // Int64. This must agree with the widening of values in ConvertToStorageValue.
      switch (sqlType) {
      case SqlType.Byte:
        return DbType.Byte;
      case SqlType.SByte:
      case SqlType.Int16:
        return DbType.Int16;
      case SqlType.UInt16:
      case SqlType.Int32:
        return DbType.Int32;
      case SqlType.UInt32:
      case SqlType.Int64:
        return DbType.Int64;
      case SqlType.UInt64:
      case SqlType.Decimal:
        return DbType.Decimal;
      default:
        return base.GetDbType(sqlType);
      }
    }

    /// <inheritdoc/>
    public override string GetDefault(SqlType sqlType)
    {
      // Binary defaults cast an empty string to a binary type, so the default expression has a
      // binary type rather than the base class's plain '' string.
      switch (sqlType) {
      case SqlType.Binary:
        return "Cast('' as binary(1))";
      case SqlType.VarBinary:
        return "Cast('' as varbinary(1))";
      case SqlType.VarBinaryMax:
        return "Cast('' as varbinary(max))";
      default:
        return base.GetDefault(sqlType);
      }
    }


    /// <inheritdocs/>
    public override IDbDataParameter ConvertParameter(QueryParameter value)
    {
      // Only the properties flagged in ChangedProperties are copied, so every unflagged property
      // keeps the SqlParameter default.
      ADO.SqlParameter result = new ADO.SqlParameter();
      QueryParameter.Properties changedProperties = value.ChangedProperties;
      result.ParameterName = value.ParameterName;
      if ((changedProperties&QueryParameter.Properties.IsNullable)!=0)
        result.IsNullable=value.IsNullable;
      if ((changedProperties&QueryParameter.Properties.DbType)!=0) {
        // Uses the same widening as GetDbType, so the DbType matches the value converted at the
        // end of this method.
        switch (value.DbType) {
        case DbType.SByte:
          result.DbType=DbType.Int16;
          break;
        case DbType.UInt16:
          result.DbType=DbType.Int32;
          break;
        case DbType.UInt32:
          result.DbType=DbType.Int64;
          break;
        case DbType.UInt64:
          result.DbType=DbType.Decimal;
          break;
        default:
          result.DbType=value.DbType;
          break;
        }
        
      }
      if ((changedProperties&QueryParameter.Properties.Precision)!=0)
        result.Precision=value.Precision;
      if ((changedProperties&QueryParameter.Properties.Scale)!=0)
        result.Scale=value.Scale;
      if ((changedProperties&QueryParameter.Properties.Size)!=0)
        result.Size=value.Size;
      // A UInt32 value of 4000000000 becomes an Int64 here, matching the DbType.Int64 set above.
      if ((changedProperties&QueryParameter.Properties.Value)!=0)
        result.Value=ConvertToStorageValue(value.Value);
      return result;
    }

    /// <inheritdoc/>
    public override string QuoteIdentifier( params string[] names)
    {
      // For example, ("dbo", "Orders") gives [dbo].[Orders].
      return "["+string.Join("].[", names)+"]";
    }

    /// <inheritdoc/>
    public override Exception SubstituteException(Exception e)
    {
      // Exceptions that are not SqlException, and SqlException numbers not listed here, are
      // returned unchanged.
      SqlException dbException = e as SqlException;
      if (dbException!=null) {
        if (dbException.Number==1205)
          return new Exceptions.DeadlockException(e);
        if (dbException.Number==3958 || dbException.Number==3960)
          return new Exceptions.UpdateConflictException(e);
        // Number 0 is treated as a deadlock only when the message text matches exactly, including
        // the double space. A reworded or localized message falls through unchanged.
        if (dbException.Number==0 && dbException.Message == "A severe error occurred on the current command.  The results, if any, should be discarded.")
          return new Exceptions.DeadlockException(e);
      }
      return e;
    }

    /// <inheritdoc/>
    public override string ConvertToSqlLiteral(object value)
    {
      // Requires a non-null value. Types are matched exactly, so a type with no case here falls
      // back to ToString.
      Type valueType = value.GetType();
      if (valueType==typeof (DateTime))
        return "'"+((DateTime) value).ToString(ObjectModel.DateTimeField.DateTimeFormat)+"'";
      if (valueType==typeof (string))
        return QuoteString((string) value);
      // ToString follows the current culture, so a comma decimal separator is replaced with a dot:
      // "3,5" becomes "3.5".
      if (valueType==typeof (double) || valueType==typeof (float) || valueType==typeof (decimal))
        return value.ToString().Replace(',', '.');
      // Convert.ToByte turns true into 1 and false into 0.
      if (valueType==typeof (bool))
        return Convert.ToByte(value).ToString();
      return value.ToString();
    }

    /// <inheritdoc/>
    public override object ConvertToStorageValue(object value)
    {
      if (value != null) {
        Type type = value.GetType();
        // An enum is judged by its underlying type, so an enum backed by uint is widened to Int64
        // just like a plain UInt32.
        if (typeof(Enum).IsAssignableFrom(type)) {
          type = Enum.GetUnderlyingType(type);
        }        
        if (type==typeof (SByte)) {
          return Convert.ToInt16(value);
        }
        if (type==typeof (UInt16)) {
          return Convert.ToInt32(value);
        }
        if (type == typeof(UInt32)) {
          return Convert.ToInt64(value);
        }
        if (type==typeof (UInt64)) {
          return Convert.ToDecimal(value);
        }
        // Other values go to the base class, which turns a TimeSpan into its tick count. A null
        // value is returned as it is.
        value = base.ConvertToStorageValue(value);
      }
      return value;
    }


    #region Constructors

    /// <summary>
    /// Initializes a new instance of <see cref="MSSQLUtils"/>.
    /// </summary>
    /// <param name="driver">The driver.</param>
    public MSSQLUtils( Driver driver ) : base( driver )
    {
    }

    #endregion

  }
}

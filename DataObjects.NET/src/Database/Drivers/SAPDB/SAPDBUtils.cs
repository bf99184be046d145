/*
 * Supplies the SAP DB-specific pieces that the shared Utils base needs for building SQL. It maps
 * each portable SqlType to a column type and a default, handles collation names and double-quoted
 * identifiers, and copies portable query parameters onto ODBC parameters. It also turns two ODBC
 * timeout errors into deadlock exceptions; any other exception passes through unchanged.
 */
using System;
using System.Data;
using System.Data.Odbc;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.Database.Drivers.SAPDB
{
  /// <summary>
  /// Utils for <see cref="SAPDBDriver"/>.
  /// </summary>
  public class SAPDBUtils: Utils
  {
    /// <inheritdoc/>
    public override string GetSqlTypeName(SqlType sqlType)
    { 
      // Maps each portable type to an SAP DB column type; an unsigned type above Byte gets a FIXED
      // with the digits of its maximum (UInt64 needs twenty), so its upper half fits.
      switch (sqlType) {     
        case SqlType.Boolean:
          return "BOOLEAN";
        case SqlType.SByte:
        case SqlType.Byte:
          return "FIXED(3)";
        case SqlType.Int16:
          return "SMALLINT";
        case SqlType.UInt16:
          return "FIXED(5)";
        case SqlType.Int32:
          return "INTEGER";
        case SqlType.UInt32:
          return "FIXED(10)";
        case SqlType.Int64:
          return "FIXED(19)";
        case SqlType.UInt64:
          return "FIXED(20)";
        case SqlType.Decimal:
          return "FIXED(28,10)";
        case SqlType.Float:
          return "FLOAT";
        case SqlType.Double:
          return "FLOAT(38)";
        case SqlType.SmallMoney:
          return "FIXED(6,4)";
        case SqlType.Money:
          return "FIXED(15,4)";
        case SqlType.SmallDateTime:
        case SqlType.DateTime:
          return "TIMESTAMP";
        case SqlType.AnsiChar:
          return "CHAR ASCII";
        case SqlType.AnsiVarChar:
          return "VARCHAR ASCII";
        case SqlType.AnsiText:
          return "LONG ASCII";
        case SqlType.Char:
          return "CHAR";
        case SqlType.VarChar:
          return "VARCHAR";
        case SqlType.Text:
          return "LONG";
        case SqlType.Binary:
          return "CHAR BYTE";
        case SqlType.VarBinary:
          return "VARCHAR BYTE";
        case SqlType.Image:
          return "LONG BYTE";
        // A timestamp is stored as an 18-digit integer, not a date type, so its default in
        // GetDefault is the number 0.
        case SqlType.TimeStamp:
          return "FIXED(18)";
        default:
          // Any SqlType without a case here, including ones added to the enum later, is rejected
          // rather than given a guessed column type.
          throw new ArgumentException(
            "Unknown (or unsupported) SQL type.", "sqlType");
      }
    }

    /// <inheritdoc/>
    public override string GetDefault(SqlType sqlType)
    {
      // Only Boolean and TimeStamp get their own literals here; every other type, and both of
      // these if the switch were removed, falls back to the base class default.
      switch (sqlType) {     
        case SqlType.Boolean:
          return "false";
        case SqlType.TimeStamp:
          return "0";
      }
      return base.GetDefault(sqlType);
    }

    /// <inheritdoc/>
    public override string GetSqlCollationName(SqlCollation sqlCollation)
    { 
      // Every collation other than Unknown maps to an empty name, so this driver never writes a
      // collation clause, and GetSqlCollation maps that empty name back to None.
      if (sqlCollation == SqlCollation.Unknown) 
          throw new ArgumentException(
            "Unknown SQL collation.", "sqlCollation");
      return "";
    }

    /// <inheritdoc/>
    public override SqlCollation GetSqlCollation(string name)
    {
      if (name == "")
        return SqlCollation.None;
      return SqlCollation.Unknown;
    }

    // Database-specific object converter

    /// <inheritdoc/>
    public override IDbDataParameter ConvertParameter(QueryParameter value)
    {
      // Only the properties flagged in ChangedProperties are copied, so the rest keep the
      // OdbcParameter defaults. For example, if only Value and DbType are flagged, then Size,
      // Precision and Scale stay at whatever ODBC sets for them.
      var result = new OdbcParameter();
      var changedParams = value.ChangedProperties;

      if ((changedParams & QueryParameter.Properties.IsNullable) != 0)
        result.IsNullable = value.IsNullable;
      if ((changedParams & QueryParameter.Properties.Value) != 0)
        result.Value = value.Value;
      if ((changedParams & QueryParameter.Properties.DbType) != 0)
        result.DbType = value.DbType;
      if ((changedParams & QueryParameter.Properties.Precision) != 0)
        result.Precision = value.Precision;
      if ((changedParams & QueryParameter.Properties.Scale) != 0)
        result.Scale = value.Scale;
      if ((changedParams & QueryParameter.Properties.Size) != 0)
        result.Size = value.Size;

      return result;
    }

    /// <inheritdoc/>
    public override string QuoteIdentifier(string name)
    {
      // For example, Orders becomes "Orders", which keeps the name's case and allows reserved
      // words.
      return "\"" + name + "\"";
    }

    /// <inheritdoc/>
    public override string QuoteDoubleIdentifier(string table, string name)
    {
      // For example, table Orders and column Id give "Orders"."Id".
      return "\"" + table + "\".\"" + name + "\"";
    }

    /// <inheritdoc/>
    public override Exception SubstituteException(Exception e)
    {
      var odbcException = 
        e as OdbcException;
      // Exceptions that are not ODBC exceptions are returned as they are.
      if (odbcException == null)
        return e;
      // Only the first ODBC error's native code decides the mapping, and both timeout codes are
      // reported as a DeadlockException built around the original exception.
      switch (odbcException.Errors[0].NativeError) {
    case 600 :  // TimedOut(Wait) aborted
        case 500 :  // TimedOut(Lock) aborted
          return new DeadlockException(e);
      }
      return e;
    }

    // Constructors
    
    /// <summary>
    /// A constructor used to create <see cref="SAPDBUtils"/> instances.
    /// </summary>
    /// <param name="driver"><see cref="Driver"/> instance.</param>
    public SAPDBUtils(Driver driver)
      : base(driver)
    {
    }
  }
}

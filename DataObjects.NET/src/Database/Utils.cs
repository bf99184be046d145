using System;
using System.Data;

using DataObjects.NET.ObjectModel;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Configuration;


namespace DataObjects.NET.Database
{
  /// <summary>
  /// Maintains support for database engine specific features.
  /// </summary>
  public abstract class Utils
    : MarshalByRefObject
  {
    /// <summary>
    /// Set once by the constructor and exposed to derived classes only through the Driver property.
    /// </summary>
    private Driver driver;

    /// <summary>
    /// Converts the system specific <see cref="SqlType"/> to 
    /// its' string representation.
    /// </summary>
    /// <param name="sqlType">Input <see cref="SqlType"/>.</param>
    /// <returns>String representation of <paramref name="sqlType"/>.</returns>
    /// <exception cref="ArgumentException">Specified <see cref="SqlType"/> is unknown.</exception>
    public abstract string GetSqlTypeName(SqlType sqlType);

    /// <summary>
    /// Converts the system specific <see cref="SqlCollation"/> to 
    /// its' string representation.
    /// </summary>
    /// <param name="sqlCollation">Input <see cref="SqlCollation"/>.</param>
    /// <returns>String representation of <paramref name="sqlCollation"/>.</returns>
    /// <exception cref="ArgumentException">Specified <see cref="SqlCollation"/> is unknown.</exception>
    public abstract string GetSqlCollationName(SqlCollation sqlCollation);

    /// <summary>
    /// Converts the system specific name of the collation 
    /// to the <see cref="SqlCollation"/>.
    /// </summary>
    /// <param name="name">Name of the collation.</param>
    /// <returns>
    /// <see cref="SqlCollation"/> </returns>
    public abstract SqlCollation GetSqlCollation(string name);

    /// <summary>
    /// Checks if collation <paramref name="first"/> is 
    /// identical (can replace) to the collation <paramref name="second"/>.
    /// </summary>
    /// <param name="first">First collation.</param>
    /// <param name="second">Second collation.</param>
    /// <returns><see langword="True"/> if <paramref name="first"/> 
    /// can replace <paramref name="second"/>.</returns>
    public virtual bool CompareSqlCollations(SqlCollation first, SqlCollation second)
    {
      // The base treats collations as interchangeable only when they are the same enum value.
      // Engines where two distinct values render to the same server collation override this.
      return first == second;
    }

    /// <summary>
    /// Converts the <see cref="SqlType"/> to 
    /// the <see langword="Type"/> it represents.
    /// </summary>
    /// <param name="sqlType">Input <see cref="SqlType"/>.</param>
    /// <returns>Corresponding <see langword="Type"/> that could 
    /// represent the <paramref name="sqlType"/>.</returns>
    /// <exception cref="ArgumentException">Specified <see cref="SqlType"/> is unknown.</exception>
    public static System.Type GetSystemType(SqlType sqlType)
    {
      // Static, so engine subclasses cannot change this mapping. Several SQL types share one
      // runtime type: all money and decimal types map to decimal, both date types to DateTime, and
      // TimeStamp to Int64.
      switch (sqlType) {
      case SqlType.Boolean:
        return typeof(bool);
      case SqlType.SByte:
        return typeof(sbyte);
      case SqlType.Byte:
        return typeof(Byte);
      case SqlType.Int16:
        return typeof(Int16);
      case SqlType.UInt16:
        return typeof(UInt16);
      case SqlType.Int32:
        return typeof(Int32);
      case SqlType.UInt32:
        return typeof(UInt32);
      case SqlType.Int64:
        return typeof(Int64);
      case SqlType.UInt64:
        return typeof(UInt64);
      case SqlType.Decimal:
        return typeof(decimal);
      case SqlType.Float:
        return typeof(float);
      case SqlType.Double:
        return typeof(double);
      case SqlType.SmallMoney:
        return typeof(decimal);
      case SqlType.Money:
        return typeof(decimal);
      case SqlType.SmallDateTime:
        return typeof(DateTime);
      case SqlType.DateTime:
        return typeof(DateTime);
      case SqlType.AnsiChar:
        return typeof(string);
      case SqlType.AnsiVarChar:
        return typeof(string);
      case SqlType.AnsiVarCharMax:
        return typeof (string);
      case SqlType.AnsiText:
        return typeof(string);
      case SqlType.Char:
        return typeof(string);
      case SqlType.VarChar:
        return typeof(string);
      case SqlType.VarCharMax:
        return typeof (string);
      case SqlType.Text:
        return typeof(string);
      case SqlType.Binary:
        return typeof(byte[]);
      case SqlType.VarBinary:
        return typeof(byte[]);
      case SqlType.VarBinaryMax:
        return typeof (byte[]);
      case SqlType.Image:
        return typeof(byte[]);
      case SqlType.Variant:
        return typeof(object);
      case SqlType.TimeStamp:
        return typeof(Int64);
      case SqlType.GUID:
        return typeof(Guid);
      default:
        throw new ArgumentException("Unknown (or unsupported) SQL type.", "sqlType");
      }
    }

    /// <summary>
    /// Converts the <see cref="SqlType"/> to <see cref="DbType"/>.
    /// </summary>
    /// <param name="sqlType">Input <see cref="SqlType"/>.</param>
    /// <returns>Corresponding <see cref="DbType"/> that could 
    /// be compared with <paramref name="sqlType"/>.</returns>
    /// <remarks>Different DBMSs has different types, i.e. <see cref="SqlType.Boolean"/> 
    /// could be represented by <see cref="DbType.Boolean"/> or 
    /// <see cref="DbType.Byte"/> depending on driver capabilities.
    /// You should specify driver-dependent conversion logic in derived classes' 
    /// GetDbType overrides.</remarks>
    /// <exception cref="ArgumentException">Specified <see cref="SqlType"/> is unknown.</exception>
    public virtual System.Data.DbType GetDbType(SqlType sqlType)
    {
      // Float and Double both map to DbType.Double. Variant and TimeStamp have no case here and
      // fall to the ArgumentException, although GetSystemType and GetDefault accept them.
      switch (sqlType) {
      case SqlType.Boolean:
        return System.Data.DbType.Boolean;
      case SqlType.SByte:
        return System.Data.DbType.SByte;
      case SqlType.Byte:
        return System.Data.DbType.Byte;
      case SqlType.Int16:
        return System.Data.DbType.Int16;
      case SqlType.UInt16:
        return System.Data.DbType.UInt16;
      case SqlType.Int32:
        return System.Data.DbType.Int32;
      case SqlType.UInt32:
        return System.Data.DbType.UInt32;
      case SqlType.Int64:
        return System.Data.DbType.Int64;
      case SqlType.UInt64:
        return System.Data.DbType.UInt64;
      case SqlType.Decimal:
        return System.Data.DbType.Decimal;
      case SqlType.Float:
        return System.Data.DbType.Double;
      case SqlType.Double:
        return System.Data.DbType.Double;
      case SqlType.SmallMoney:
        return System.Data.DbType.Currency;
      case SqlType.Money:
        return System.Data.DbType.Currency;
      case SqlType.SmallDateTime:
        return System.Data.DbType.DateTime;
      case SqlType.DateTime:
        return System.Data.DbType.DateTime;
      case SqlType.AnsiChar:
        return System.Data.DbType.AnsiStringFixedLength;
      case SqlType.AnsiVarChar:
      case SqlType.AnsiText:
      case SqlType.AnsiVarCharMax:
        return System.Data.DbType.AnsiString;
      case SqlType.Char:
        return System.Data.DbType.StringFixedLength;
      case SqlType.VarChar:
      case SqlType.Text:
      case SqlType.VarCharMax:
        return System.Data.DbType.String;
      case SqlType.Binary:
      case SqlType.VarBinary:
      case SqlType.Image:
      case SqlType.VarBinaryMax:
        return System.Data.DbType.Binary;
      case SqlType.GUID:
        return System.Data.DbType.Guid;
      default:
        throw new ArgumentException("Unknown (or unsupported) SQL type.", "sqlType");
      }
    }

    /// <summary>
    /// Gets the driver.
    /// </summary>
    protected Driver Driver {
      get { return driver;}
    }
    /// <summary>
    /// Gets the default value.
    /// </summary>
    /// <param name="sqlType">Type of the SQL.</param>
    /// <returns>Default value for <paramref name="sqlType"/>.</returns>
    public virtual string GetDefault(SqlType sqlType)
    {
      // Returns SQL literal text for a column default, not a runtime value. Strings and binaries
      // share the quoted empty literal ''.
      switch (sqlType) 
      {
        case SqlType.Boolean:
        case SqlType.SByte:
        case SqlType.Byte:
        case SqlType.Int16:
        case SqlType.UInt16:
        case SqlType.Int32:
        case SqlType.UInt32:
        case SqlType.Int64:
        case SqlType.UInt64:
          return "0";
        case SqlType.Decimal:
        case SqlType.Float:
        case SqlType.Double:
          return "0.0";
        case SqlType.SmallMoney:
        case SqlType.Money:
          return "0";
        case SqlType.SmallDateTime:
          // Keep these two dates in step with GetMinimumDateTimeValue: 1901-01-01 for
          // SmallDateTime and 1800-01-01 for DateTime.
          return "'1901-01-01 00:00:00'";
        case SqlType.DateTime:
          return"'1800-01-01 00:00:00'";
        case SqlType.AnsiChar:
        case SqlType.AnsiVarChar:
        case SqlType.AnsiText:
        case SqlType.AnsiVarCharMax:
          return "''";
        case SqlType.Char:
        case SqlType.VarChar:
        case SqlType.Text:
        case SqlType.VarCharMax:
          return "''";
        case SqlType.Binary:
        case SqlType.VarBinary:
        case SqlType.Image:
        case SqlType.VarBinaryMax:
          return "''";
        case SqlType.Variant:
          return "0";
        case SqlType.TimeStamp:
          return "";
        case SqlType.GUID:
          return "'00000000-0000-0000-0000-000000000000'";
        default:
          throw new ArgumentException("Unknown (or unsupported) SQL type.", "sqlType");
      }
    }

    /// <summary>
    /// Gets the minimum value for date-time type.
    /// </summary>
    /// <param name="sqlType">Type of the SQL.</param>
    /// <returns>Minimum value for <paramref name="sqlType"/>.</returns>
    public virtual DateTime GetMinimumDateTimeValue(SqlType sqlType)
    {
      // Any type other than SmallDateTime, including non-date types, yields 1800-01-01. Unlike the
      // other mappings, this one never throws.
      switch (sqlType) {
      case SqlType.SmallDateTime:
        return new DateTime(1901,1,1);
      default:
        return new DateTime(1800,1,1);
      }
    }
    /// <summary>
    /// Quotes the string in database specific manner.
    /// </summary>
    /// <param name="str">The string to process.</param>
    /// <returns>SQL string printed as a database quoted string.</returns>
    public virtual string QuoteString(string str)
    {
      // Each single quote is doubled, so O'Brien becomes 'O''Brien'. The str argument must not be
      // null, because Replace is called on it.
      return "'"+str.Replace("'", "''")+"'";
    }


    /// <summary>
    /// Quotes the identifier.
    /// </summary>
    /// <param name="names">The name of the identifier.</param>
    /// <returns>Quoted identifiers separated by dot.</returns>
    public virtual string QuoteIdentifier(params string[] names)
    {
      // Each part is wrapped in double quotes and the parts are joined by dots, so ("dbo", "T")
      // gives "dbo"."T".
      return "\""+string.Join("\".\"", names)+"\"";
    }

    /// <summary>
    /// Compares the column types specified.
    /// </summary>
    /// <param name="first">The first column.</param>
    /// <param name="second">The second column.</param>
    /// <returns>
    /// Returns the priority for merging:
    /// -1 - first column could be replaced by the second;
    /// 0 - columns are identical;
    /// 1 - second column could be replaced by the first;
    /// 2 - columns do not compare.
    /// </returns>
    public virtual int CompareColumnTypes(Column first, Column second)
    {
      // The base returns 2 (not comparable) for every pair, so no column merge happens unless an
      // engine overrides this.
      return 2;
    }

    /// <summary>
    /// Returns the <see cref="SqlType"/> that 
    /// could be applied for Guid representation.
    /// </summary>
    public virtual SqlType GetGuidSubstitue()
    {
      // AnsiChar is used to store Guids unless an engine overrides this.
      return SqlType.AnsiChar;
    }

    /// <summary>
    /// Converts the specified value to the type that is handled 
    /// by the underlying system storages.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>Converted value.</returns>
    public virtual object ConvertToStorageValue(object value)
    {
      // Null passes through unchanged. A TimeSpan is stored as its Ticks count, so one second
      // becomes 10,000,000.
      if (value != null) {
        System.Type type = value.GetType();
        if (type==typeof (TimeSpan)) {
          value = ((TimeSpan)value).Ticks;
        }
      }
      return value;
    }

    /// <summary>
    /// Converts the specified value from the type that is handled 
    /// by the underlying system storages.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>Converted value.</returns>
    public virtual object ConvertFromStorageValue(object value)
    {
      // Identity in the base, so a TimeSpan written as ticks is read back as a long, not as a
      // TimeSpan.
      return value;
    }

    /// <summary>
    /// Converts the specified database parameter to the ADO.NET representation.
    /// </summary>
    /// <param name="value">The parameter to convert.</param>
    /// <returns>Converted parameter.</returns>
    public abstract IDbDataParameter ConvertParameter(QueryParameter value);

    /// <summary>
    /// Converts the provider specific exception to the generic one (if possible).
    /// </summary>
    /// <param name="e">The exception to convert.</param>
    /// <returns>Converted exception.</returns>
    public abstract Exception SubstituteException(Exception e);

    /// <summary>
    /// Converts the object to its' SQL literal representation.
    /// </summary>
    /// <param name="value">The object to convert.</param>
    /// <returns>SQL literal representation for <paramref name="value"/>.</returns>
    public abstract string ConvertToSqlLiteral(object value);


    #region Constructors

    /// <summary>
    /// Initializes a new instance of <see cref="Utils"/>.
    /// </summary>
    /// <param name="driver">The driver.</param>
    public Utils( Driver driver )
    {
      // Stored as given, with no null check.
      this.driver = driver;
    }

    #endregion

  }
}

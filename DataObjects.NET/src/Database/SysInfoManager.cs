using System.Collections;
using System.Data;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// Reads and writes the name/value pairs of the system information table.
  /// </summary>
  public abstract class SysInfoManager : StatefulUtilityBase
  {
    /// <summary>
    /// Gets the quoted name of the system information table.
    /// </summary>
    public string SysInfoTableName
    {
      get { return Driver.Utils.QuoteIdentifier(Driver.NamingManager.GetSysInfoTableName()); }
    }

    /// <summary>
    /// Gets the value stored under <paramref name="name"/>.
    /// </summary>
    public abstract string GetSysInfoValue(string name);

    /// <summary>
    /// Stores <paramref name="value"/> under <paramref name="name"/>.
    /// </summary>
    public abstract void SetSysInfoValue(string name, string value);

    /// <summary>
    /// Gets all stored name/value pairs.
    /// </summary>
    public abstract Hashtable GetAllSysInfo();

    public SysInfoManager(Driver driver, IDbConnection connection, IDbTransaction transaction)
      : base(driver, connection, transaction)
    {}
  }
}

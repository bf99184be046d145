/*
 * Connects the persistence framework to Oracle through ODP.NET. The driver registers itself under
 * several aliases and turns the connection URL into a checked connection string. It sets session
 * options on each new connection, builds commands that bind parameters by name, and creates the
 * Oracle-specific helper components. It also reads the server version from a live connection.
 */
using System;
using System.Data; 
using Oracle.DataAccess.Client; 
using System.Threading;
using System.Text.RegularExpressions;

using DataObjects.NET.Exceptions;

namespace DataObjects.NET.Database.Drivers.NativeOracle
{
  /// <summary>
  /// Oracle driver.
  /// </summary>
  public class OracleDriver : Driver
  {
    /// <summary>
    /// All four aliases map to this one driver type, so a URL using any of them resolves here.
    /// </summary>
    static OracleDriver()
    {
      RegisteredDrivers.Add("nativeoracle", typeof(OracleDriver));
      RegisteredDrivers.Add("nativeoci", typeof(OracleDriver));
      RegisteredDrivers.Add("oracle2", typeof(OracleDriver));
      RegisteredDrivers.Add("oci2", typeof(OracleDriver));
    }


    /// <inheritdoc />
    public override IDbConnection CreateConnection()
    {
      string connectionstring = "";
      // A "=" or ";" in any URL part could add or override connection-string keys, so each part is
      // checked and rejected. The single exception instance is shared by all four checks.
      Regex r = new Regex("[=;]");
      System.Exception ex = new InvalidConnectionUrlException("Part of URL contains \"=\" or \";\" characters.");
      if (r.IsMatch(ConnectionInfo.Host))
        throw ex;
      if (r.IsMatch(ConnectionInfo.Database))
        throw ex;
      if (r.IsMatch(ConnectionInfo.User))
        throw ex;
      if (r.IsMatch(ConnectionInfo.Password))
        throw ex;

      if (ConnectionInfo.Port != 0)
        throw new InvalidConnectionUrlException("URL contains Port specification - Post is unsupported.");

      // The URL's database part becomes the Data Source. The host is only validated and never
      // written into the string.
      connectionstring += "Data Source=" + ConnectionInfo.Database + ";";
      // An empty user switches to operating-system authentication ("User ID=/") instead of a user
      // and password pair.
      if (ConnectionInfo.User != "") {
        connectionstring += "User ID=" + ConnectionInfo.User + ";";
        connectionstring += "Password=" + ConnectionInfo.Password + ";";
      }
      else {
        connectionstring += "User ID=/;";
        connectionstring += "Integrated Security=True;Persist Security Info=False;";
      }

      // Enlist=False stops the connection from joining an ambient System.Transactions transaction.
      connectionstring += "Enlist=False;";

      // The timeout is added only when the parameter is present. For example, "30" adds "Connect
      // Timeout=30;", while "abc" or "-1" throws.
      int timeout = -1;
      string timeoutText = ConnectionInfo.Params["ConnectionTimeout"];
      if (timeoutText != null) {
        try {
          timeout = int.Parse(timeoutText);
        }
        catch (System.Exception e) {
          throw new InvalidConnectionUrlException("URL contains invalid ConnectionTimeout specification.", e);
        }
        if (timeout < 0)
          throw new InvalidConnectionUrlException("URL contains invalid ConnectionTimeout specification.");
        connectionstring += "Connect Timeout=" + timeout.ToString() + ";";
      }

      string dba = ConnectionInfo.Params["DBA"];
      if (dba != null)
        connectionstring += "DBA Privilege=" + dba + ";";

      string connectionStringSuffix = ConnectionInfo.Params["ConnectionStringSuffix"];
      if (connectionStringSuffix != null) {
        // One pair of matching outer quotes is removed, so 'Pooling=false' becomes Pooling=false.
        // A lone quote character, at length 1, is kept as is. The text is appended unchecked after
        // the trailing ";" of the earlier keys.
        if(connectionStringSuffix.Length >= 2)
          if ((connectionStringSuffix.StartsWith("'") && connectionStringSuffix.EndsWith("'")) ||
              (connectionStringSuffix.StartsWith("\"") && connectionStringSuffix.EndsWith("\""))) {
             connectionStringSuffix = connectionStringSuffix.Substring(1,connectionStringSuffix.Length-2);
          }
        if(connectionStringSuffix.Length > 0)
          connectionstring += connectionStringSuffix;
      }

      return new OracleConnection(connectionstring);
    }

    /// <inheritdoc/>
    public override void ConfigureConnection(IDbConnection connection)
    {
      using (IDbCommand command = connection.CreateCommand()) {

        command.CommandText = "ALTER SESSION DISABLE COMMIT IN PROCEDURE";
        command.ExecuteNonQuery();

        command.CommandText = "ALTER SESSION SET NLS_COMP = ANSI";
        command.ExecuteNonQuery();

        command.CommandText = "ALTER SESSION SET NLS_DATE_FORMAT = 'YYYY-MM-DD HH24:MI:SS'";
        command.ExecuteNonQuery();

        command.CommandText = "ALTER SESSION SET NLS_TIMESTAMP_FORMAT = 'YYYY-MM-DD HH24:MI:SS'";
        command.ExecuteNonQuery();

        // The culture's decimal separator is paired with a space as the group separator. For
        // example, a "," culture sends ', '.
        command.CommandText = "ALTER SESSION SET NLS_NUMERIC_CHARACTERS = '" + Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + " '";
        command.ExecuteNonQuery();

        command.CommandText = "ALTER SESSION SET ISOLATION_LEVEL = READ COMMITTED";
        command.ExecuteNonQuery();

      }
        
    }

    /// <inheritdoc/>
    public override IDbCommand CreateCommand(IDbConnection connection)
    {
      OracleCommand result = (OracleCommand) connection.CreateCommand();
      // Parameters are matched by name, not by the order in which they were added.
      result.BindByName = true;
      return result;
    }

    /// <inheritdoc/>
    public override SysInfoManager CreateSysInfoManager(IDbConnection connection, IDbTransaction transaction)
    {
      return new OracleSysInfoManager(this, connection, transaction);
    }

    /// <inheritdoc/>
    public override Extractor CreateExtractor(IDbConnection connection, IDbTransaction transaction)
    {
      return new OracleExtractor(this, connection, transaction);
    }

    /// <inheritdoc/>
    public override Persister CreatePersister(NET.Session session)
    {
      return new OraclePersister(session);
    }

    /// <inheritdoc/>
    protected override UpdateActionTranslator CreateUpdateActionTranslator()
    {
      return new OracleUpdateActionTranslator(this);
    }

    /// <inheritdoc/>
    public override void DetectRdbmsVersion()
    {
      using (OracleConnection connection = (OracleConnection) OpenConnection()) {
        try {
          string originalVersion = connection.ServerVersion;

          // The version is split into at most five parts. Only an exact five-part value such as
          // "10.2.0.1.0" is used, and its first four parts give 10.2.0.1. Any other shape, or any
          // exception, falls through to 9.0.
          string[] versionSplit = originalVersion.Split(new char[] { '.' }, 5);
          if (versionSplit.Length == 5) {
            string version = string.Join(".", versionSplit, 0, 4);
            SetRdbmsVersion(new Version(version));
            return;
          }

        }
        catch {
        }
        SetRdbmsVersion(new Version(9, 0));
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OracleDriver"/> class.
    /// </summary>
    public OracleDriver(ConnectionInfo connectionInfo, NET.Domain domain) : base(connectionInfo, domain)
    {
      // The helpers are created with this driver, so they are ready before any other member uses
      // them.
      SetInfo(new OracleInfo(this));
      SetUtils(new OracleUtils(this));
      SetNamingManager(new OracleNamingManager(this));
    }

  }

}

/*
 * Connects the persistence framework to Firebird 3 through FirebirdSql.Data.FirebirdClient. The
 * driver registers itself under the "firebird" scheme and turns the connection URL
 * (firebird://user:password@host[:port]/path/to/file.fdb) into a checked connection string. It
 * creates the Firebird helper components and reads the server version from a live connection.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;

using DataObjects.NET.Exceptions;
using FirebirdSql.Data.FirebirdClient;

namespace DataObjects.NET.Database.Drivers.Firebird
{
  /// <summary>
  /// Firebird driver.
  /// </summary>
  public class FirebirdDriver : Driver
  {
    /// <summary>
    /// Registers the driver for URLs of the "firebird" scheme.
    /// </summary>
    static FirebirdDriver()
    {
      RegisteredDrivers.Add("firebird", typeof(FirebirdDriver));
    }

    /// <inheritdoc/>
    public override IDbConnection CreateConnection()
    {
      // A "=" or ";" in any URL part could add or override connection-string keys, so each part is
      // checked and rejected.
      if (Regex.IsMatch(ConnectionInfo.Host + ConnectionInfo.Database + ConnectionInfo.User + ConnectionInfo.Password, "[=;]"))
        throw new InvalidConnectionUrlException("Part of URL contains \"=\" or \";\" characters.");

      // The database is an alias ("employee") or the absolute path of the file on the server, so
      // host/var/x.fdb (Database "var/x.fdb") and host//var/x.fdb both give /var/x.fdb. Strings
      // are read and written as UTF-8, in SQL dialect 3; connections are not pooled.
      string database = ConnectionInfo.Database;
      if (database.IndexOf('/') > 0)
        database = "/" + database;
      string connectionString =
        "DataSource=" + ConnectionInfo.Host + ";" +
        "Port=" + (ConnectionInfo.Port == 0 ? 3050 : ConnectionInfo.Port) + ";" +
        "Database=" + database + ";" +
        "User=" + ConnectionInfo.User + ";" +
        "Password=" + ConnectionInfo.Password + ";" +
        "Charset=UTF8;Dialect=3;Pooling=false";
      return new FbConnection(connectionString);
    }

    /// <summary>
    /// Does nothing: the character set and the dialect are given in the connection string.
    /// </summary>
    public override void ConfigureConnection(IDbConnection connection)
    {
    }

    /// <inheritdoc/>
    public override SysInfoManager CreateSysInfoManager(IDbConnection connection, IDbTransaction transaction)
    {
      return new FirebirdSysInfoManager(this, connection, transaction);
    }

    /// <inheritdoc/>
    public override Extractor CreateExtractor(IDbConnection connection, IDbTransaction transaction)
    {
      return new FirebirdExtractor(this, connection, transaction);
    }

    /// <inheritdoc/>
    public override Persister CreatePersister(Session session)
    {
      return new FirebirdPersister(session);
    }

    /// <inheritdoc/>
    protected override UpdateActionTranslator CreateUpdateActionTranslator()
    {
      return new FirebirdUpdateActionTranslator(this);
    }

    /// <summary>
    /// Reads the server version, e.g. 3.0.11.33637 from "LI-V3.0.11.33637 Firebird 3.0"; any
    /// other answer gives 3.0.
    /// </summary>
    public override void DetectRdbmsVersion()
    {
      using (FbConnection connection = (FbConnection)OpenConnection()) {
        Match m = Regex.Match(connection.ServerVersion, @"\d+\.\d+\.\d+\.\d+");
        SetRdbmsVersion(new FirebirdVersion(m.Success ? new System.Version(m.Value) : new System.Version(3, 0)));
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FirebirdDriver"/> class.
    /// </summary>
    public FirebirdDriver(ConnectionInfo connectionInfo, Domain domain) : base(connectionInfo, domain)
    {
      // The naming manager reads Info.IdentifierLength in its constructor, so Info comes first.
      SetInfo(new FirebirdInfo(this));
      SetNamingManager(new FirebirdNamingManager(this));
      SetUtils(new FirebirdUtils(this));
    }
  }
}

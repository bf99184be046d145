/*
 * Implements the SQL Server driver. The static constructor registers the class under four names,
 * and the instance constructor installs its info, utils and naming helpers. CreateConnection turns
 * ConnectionInfo and its Params into a SqlConnection connection string. DetectRdbmsVersion queries
 * server properties and records an MSSQLVersion, falling back to 8.0 on any failure.
 * ConfigureConnection fixes session options in one SET batch, and the factory methods build SQL
 * Server specific helpers.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using DataObjects.NET.Exceptions;


namespace DataObjects.NET.Database.Drivers.MSSQL
{
  /// <summary>
  /// Microsoft SQL database specific driver.
  /// </summary>
  public class MSSQLDriver : Driver
  {
    /// <summary>
    /// Runs once, before the first instance is created or any static member is used, so the four
    /// names resolve to this driver only after the type has been touched.
    /// </summary>
    static MSSQLDriver()
    {
      // Adding a link to ourselves to the collection of registered drivers
      RegisteredDrivers.Add("mssql", typeof (MSSQLDriver));
      RegisteredDrivers.Add("msde", typeof(MSSQLDriver));
      RegisteredDrivers.Add("mssql2005", typeof(MSSQLDriver));
      RegisteredDrivers.Add("yukon", typeof(MSSQLDriver));
    }


    /// <summary>
    /// Shortly populates <see cref="Driver.RdbmsVersion"/>.
    /// </summary>
    public override void DetectRdbmsVersion()
    {
      // best-effort detection
      try {
        // Any failure from here on, including opening the connection or the cast to SqlConnection,
        // lands in the catch below and yields the 8.0 fallback.
        using (var connection = (SqlConnection)OpenConnection())
        using(SqlCommand cmd = connection.CreateCommand()) {
          // Returns one row whose five columns are read by ordinal below. When the server gives no
          // EditionID, the CASE maps the edition name to a constant. A name matching no branch
          // leaves NULL, Convert.ToInt64 then throws on DBNull, and the fallback applies.
          cmd.CommandText = "select "+
                            " coalesce(serverproperty('EditionID'),"+
                            "    case serverproperty('Edition')"+
                            "    when 'Desktop Edition' then "                      + (-1253826760L) +
                            "    when 'Express Edition' then "                      + (-1592396055L) +
                            "    when 'Standard Edition' then "                     + (-1534726760L) +
                            "    when 'Workgroup Edition' then "                    + 1333529388L +
                            "    when 'Enterprise Edition' then "                   + 1804890536L +
                            "    when 'Personal Edition' then "                     + (-323382091L) +
                            "    when 'Developer Edition' then "                    + (-2117995310L) +
                            "    when 'Enterprise Evaluation Edition' then "        + 610778273L +
                            "    when 'Windows Embedded SQL' then "                 + 1044790755L +
                            "    when 'Express Edition with Advanced Services' then " + 4161255391L +
                            "    end"+
                            "  ) as EditionID,"+
                            "    serverproperty('Edition') as EditionName," +
                            "    serverProperty('ProductVersion') as ProductVersion,"+
                            "    serverProperty('ProductLevel') as ProductLevel,"+
                            "    serverProperty('EngineEdition') as EngineEdition";
          using (var reader = cmd.ExecuteReader()) {
            if (reader.Read()) {
              // ProductVersion is a dotted string; for example "9.00.1399.06" parses to major 9,
              // minor 0, build 1399, revision 6.
              var productVersion = new Version(reader.GetString(2));
              long editionId = Convert.ToInt64(reader.GetValue(0));

              var version = new MSSQLVersion(productVersion);
              // Only ids defined in MSSQLEdition are stored. An unknown id leaves the edition
              // unset while the rest of the version is still filled in.
              if (Enum.IsDefined(typeof(MSSQLEdition), editionId))
                version.SetEdition((MSSQLEdition)Enum.ToObject(typeof(MSSQLEdition), editionId));
              version.SetEditionName(reader.GetString(1));
              version.SetProductLevel(reader.GetString(3));

              var engineEditionInt = reader.GetInt32(4);              
              if (Enum.IsDefined(typeof(MSSQLEngineEdition), engineEditionInt))
                version.SetEngineEdition((MSSQLEngineEdition)Enum.ToObject(typeof(MSSQLEngineEdition), engineEditionInt));
              
              // Reached only when a row was read. With no row, the throw below is caught at once
              // and the fallback version is set instead.
              SetRdbmsVersion(version);
            }
            else
              throw new Exception("Unable to obtain version info.");
          }
        }
      }
      catch {
        // Assume a pre-2005 MSSQL edition
        SetRdbmsVersion(new MSSQLVersion(new Version(8, 0)));
      }
    }

    /// <summary>
    /// Create new sql connection using current settings.
    /// </summary>
    /// <returns>Database connection.</returns>
    public override IDbConnection CreateConnection()
    {
      // Check for prohibited letters
      var prohibitedChars = new[] { '=', ';' };
      // One exception instance serves all four checks below. The two characters are the pair and
      // key/value separators of the connection string, so a value containing them would change
      // which keys the string holds.
      var exc = new InvalidConnectionUrlException("Part of URL contains \"=\" or \";\" characters.");
      // IndexOfAny is called on Host, User and Password, so each of them must be non-null at this
      // point; Database may be null (an empty catalog below).
      if (ConnectionInfo.Host.IndexOfAny(prohibitedChars) >= 0)
        throw exc;
      if (ConnectionInfo.Database != null && ConnectionInfo.Database.IndexOfAny(prohibitedChars) >= 0)
        throw exc;
      if (ConnectionInfo.User.IndexOfAny(prohibitedChars) >= 0)
        throw exc;
      if (ConnectionInfo.Password.IndexOfAny(prohibitedChars) >= 0)
        throw exc;

      // Composing connection string
      var builder = new StringBuilder();

      // Source data
      if (ConnectionInfo.Port == 0)
        builder.Append("Data Source=" + ConnectionInfo.Host + ";");
      else
        builder.Append("Data Source=" + ConnectionInfo.Host + "," + ConnectionInfo.Port + ";");

      // Catalog and schema
      builder.Append("Initial Catalog=" + (ConnectionInfo.Database == null ? "" : ConnectionInfo.Database) + ";");

      // User and password
      if (ConnectionInfo.User != "") {
        // Reached when User is non-empty, e.g. User "app" gives "User ID=app;Password=...;", while
        // User "" selects "Integrated Security=SSPI;..." instead.
        builder.Append("User ID=" + ConnectionInfo.User + ";");
        // The password is appended even when empty, producing "Password=;".
        builder.Append("Password=" + ConnectionInfo.Password + ";");
      }
      else
        builder.Append("Integrated Security=SSPI;Persist Security Info=False;");

      // Enlist to transactions
      builder.Append("Enlist=False;");

      // Connection timeout
      string s= ConnectionInfo.Params["ConnectionTimeout"];
      if (s!=null) {
        int timeout;
        // Non-numeric or negative text is rejected, while zero is accepted and passed on; e.g.
        // "30" gives "Connect Timeout=30;".
        if (!int.TryParse(s, out timeout) || timeout < 0)
          throw new InvalidConnectionUrlException("URL contains invalid ConnectionTimeout specification.");
        builder.Append("Connect Timeout="+timeout+";");
      }

      // ApplicationName
      s= ConnectionInfo.Params["ApplicationName"];
      if (s != null) {
        // Only semicolons are stripped, not '='. A value left empty after stripping adds no key.
        s = s.Replace(";","");
        if (s.Length>0)
          builder.Append("Application Name="+s+";");
      }

      // AttachDbFile
      s = ConnectionInfo.Params["AttachDbFile"];
      if (s != null) {
        s = s.Replace(";", "");
        if (s.Length > 0)
          builder.Append("AttachDBFilename=" + s + ";");
      }

      // Custom part
      s = ConnectionInfo.Params["ConnectionStringSuffix"];
      // The suffix is appended verbatim after the last ';' with no character checks. One matching
      // pair of outer quotes is dropped, e.g. 'Pooling=false' becomes Pooling=false, while a quote
      // on one side only is kept.
      if (s != null) {
        // Remove possible quotes
        if (s.Length >= 2)
          if ((s.StartsWith("'") && s.EndsWith("'")) || (s.StartsWith("\"") && s.EndsWith("\"")))
            s = s.Substring(1, s.Length-2);

        if (s.Length > 0)
          builder.Append(s);
      }

      // The connection is created but not opened. SqlConnection parses the string here, so a
      // malformed suffix surfaces as an exception from this constructor.
      return new SqlConnection(builder.ToString());
    }


    // StatefulUtility operation

    /// <summary>
    /// Configures the specified connection.
    /// </summary>
    /// <param name="connection">The connection.</param>
    public override void ConfigureConnection(IDbConnection connection)
    {
      using (IDbCommand command = connection.CreateCommand()) {
        // Needs an open connection. ANSI_DEFAULTS ON also switches IMPLICIT_TRANSACTIONS on, so
        // the later OFF must stay after it. DATEFIRST 1 makes Monday day 1, and DATEFORMAT ymd
        // fixes the field order of date literals.
        command.CommandText =
          "Set ANSI_DEFAULTS ON\n" +
          "Set DATEFIRST 1\n" +
          "Set DATEFORMAT ymd\n" +
          "Set ARITHABORT ON\n" +
          "Set CONCAT_NULL_YIELDS_NULL ON\n" +
          "Set NUMERIC_ROUNDABORT OFF\n" +
          "Set IMPLICIT_TRANSACTIONS OFF\n" +
          "Set TRANSACTION ISOLATION LEVEL READ COMMITTED";
        command.ExecuteNonQuery();
      }
    }


    /// <summary>
    /// Creates the SysInfo maneger.
    /// </summary>
    /// <param name="connection">The conection.</param>
    /// <param name="transaction">The transaction.</param>
    public override SysInfoManager CreateSysInfoManager(IDbConnection connection, IDbTransaction transaction)
    {
      // Each factory call returns a new SQL Server specific object; the driver caches none of
      // them.
      return new MSSQLSysInfoManager(this, connection, transaction);
    }

    /// <summary>
    /// Creates new extractor.
    /// </summary>
    public override Extractor CreateExtractor(IDbConnection connection, IDbTransaction transaction)
    {
      return new MSSQLExtractor(this, connection, transaction);
    }

    /// <summary>
    /// Creates new persister.
    /// </summary>
    public override Persister CreatePersister(Session session)
    {
      return new MSSQLPersister(session);
    }
    
    /// <summary>
    /// Creates <see cref="UpdateActionTranslator"/> for this driver.
    /// </summary>
    protected override UpdateActionTranslator CreateUpdateActionTranslator()
    {
      return new MSSQLUpdateActionTranslator(this);
    }

    /// <summary>
    /// Creates new prifiler.
    /// </summary>
    public override Profiler CreateProfiler(Persister persister)
    {
      return new MSSQLProfiler(persister);
    }

    /// <summary>
    /// Gets the default name of schema.
    /// </summary>
    /// <value>The name of the default schema.</value>
    public override string DefaultSchemaName
    {
      get
      {
        // The fallback order is configured schema, then user name, then "dbo". For example, no
        // configured schema with integrated security (User "") yields "dbo".
        string name = Domain.Configuration.Schema;
        if (name == null || name.Length == 0)
          name = ConnectionInfo.User;
        if (name == null || name.Length == 0)
          name = "dbo";
        return name;
      }
    }


    // Constructors

    /// <summary>
    /// <see cref="ClassDocTemplate.Cons" copy="true"/>
    /// </summary>
    /// <param name="connectionInfo">The connection info.</param>
    /// <param name="domain">The domain to bound driver to.</param>
    public MSSQLDriver(ConnectionInfo connectionInfo, Domain domain)
      : base(connectionInfo, domain)
    {
      SetInfo(new MSSQLInfo(this));
      SetUtils(new MSSQLUtils(this));
      SetNamingManager(new MSSQLNamingManager(this));
    }
  }
}

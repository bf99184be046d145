using System;
using System.Collections.Generic;
using System.Data;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// Base class of the database drivers: binds a <see cref="DataObjects.NET.Domain"/> to one RDBMS and
  /// creates the driver-specific helpers.
  /// </summary>
  public abstract class Driver : MarshalByRefObject
  {
    /// <summary>
    /// Driver types by URL scheme; each driver's static constructor adds its schemes.
    /// </summary>
    public static readonly Dictionary<string, System.Type> RegisteredDrivers = new Dictionary<string, System.Type>();

    private ConnectionInfo connectionInfo;
    private Domain domain;
    private Info info;
    private Utils utils;
    private NamingManager namingManager;
    private Version rdbmsVersion;

    /// <summary>
    /// Gets the connection information this driver connects with.
    /// </summary>
    public ConnectionInfo ConnectionInfo {
      get { return connectionInfo; }
    }

    /// <summary>
    /// Gets the domain this driver is bound to.
    /// </summary>
    public Domain Domain {
      get { return domain; }
    }

    /// <summary>
    /// Gets the information about the driver's capabilities and limits.
    /// </summary>
    public Info Info {
      get { return info; }
    }

    /// <summary>
    /// Gets the driver's <see cref="Database.Utils"/>.
    /// </summary>
    public Utils Utils {
      get { return utils; }
    }

    /// <summary>
    /// Gets the driver's <see cref="Database.NamingManager"/>.
    /// </summary>
    public NamingManager NamingManager {
      get { return namingManager; }
    }

    /// <summary>
    /// Gets the RDBMS version; null until <see cref="DetectRdbmsVersion"/> has run.
    /// </summary>
    public Version RdbmsVersion {
      get { return rdbmsVersion; }
    }

    /// <summary>
    /// Gets the name of the schema the database model is built in.
    /// </summary>
    public virtual string DefaultSchemaName {
      get { return ""; }
    }

    protected void SetInfo(Info info)
    {
      this.info = info;
    }

    protected void SetUtils(Utils utils)
    {
      this.utils = utils;
    }

    protected void SetNamingManager(NamingManager namingManager)
    {
      this.namingManager = namingManager;
    }

    protected void SetRdbmsVersion(Version rdbmsVersion)
    {
      this.rdbmsVersion = rdbmsVersion;
    }

    /// <summary>
    /// Creates a new (closed) connection from <see cref="ConnectionInfo"/>.
    /// </summary>
    public abstract IDbConnection CreateConnection();

    /// <summary>
    /// Sets the session options of a newly opened connection.
    /// </summary>
    public abstract void ConfigureConnection(IDbConnection connection);

    /// <summary>
    /// Creates, opens and configures a new connection.
    /// </summary>
    public IDbConnection OpenConnection()
    {
      IDbConnection connection = CreateConnection();
      connection.Open();
      ConfigureConnection(connection);
      return connection;
    }

    /// <summary>
    /// Creates a command on the <paramref name="connection"/>.
    /// </summary>
    public virtual IDbCommand CreateCommand(IDbConnection connection)
    {
      return connection.CreateCommand();
    }

    /// <summary>
    /// Creates the <see cref="SysInfoManager"/> working on the given connection and transaction.
    /// </summary>
    public abstract SysInfoManager CreateSysInfoManager(IDbConnection connection, IDbTransaction transaction);

    /// <summary>
    /// Creates the <see cref="Extractor"/> working on the given connection and transaction.
    /// </summary>
    public abstract Extractor CreateExtractor(IDbConnection connection, IDbTransaction transaction);

    /// <summary>
    /// Creates the <see cref="Persister"/> of the <paramref name="session"/>.
    /// </summary>
    public abstract Persister CreatePersister(Session session);

    /// <summary>
    /// Creates the <see cref="UpdateActionTranslator"/> of this driver.
    /// </summary>
    protected abstract UpdateActionTranslator CreateUpdateActionTranslator();

    /// <summary>
    /// Creates the <see cref="UpdateActionTranslator"/> of this driver and calls its
    /// <see cref="Database.UpdateActionTranslator.Init"/>; the domain's models must be built.
    /// </summary>
    public UpdateActionTranslator GetUpdateActionTranslator()
    {
      UpdateActionTranslator translator = CreateUpdateActionTranslator();
      translator.Init();
      return translator;
    }

    /// <summary>
    /// Creates the <see cref="Profiler"/> of the <paramref name="persister"/>;
    /// the base records nothing and returns <see langword="null"/>.
    /// </summary>
    public virtual Profiler CreateProfiler(Persister persister)
    {
      return null;
    }

    /// <summary>
    /// Reads the server version and stores it with <see cref="SetRdbmsVersion"/>.
    /// </summary>
    public abstract void DetectRdbmsVersion();

    /// <summary>
    /// Maps the requested isolation level to one the RDBMS supports; the base returns it unchanged.
    /// </summary>
    public virtual IsolationLevel TranslateIsolationLevel(IsolationLevel isolationLevel)
    {
      return isolationLevel;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Driver"/> class.
    /// </summary>
    /// <param name="connectionInfo">The connection information.</param>
    /// <param name="domain">The domain to bind the driver to.</param>
    protected Driver(ConnectionInfo connectionInfo, Domain domain)
    {
      this.connectionInfo = connectionInfo;
      this.domain = domain;
    }
  }
}

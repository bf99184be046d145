namespace DataObjects.NET
{
  using System.Collections;
  using System.IO;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using DataObjects.NET.Database;
  using DataObjects.NET.DatabaseModel;
  using DataObjects.NET.DatabaseModel.Builders;
  using DataObjects.NET.FullText;
  using DataObjects.NET.ObjectModel;
  using DataObjects.NET.ObjectModel.Builders;

  /// <summary>
  /// The persistence domain: configuration, registered persistent types, the object and database
  /// models built from them, and the driver of the database given by the connection URL.
  /// </summary>
  public class Domain
  {
    private const string DriverAssemblyPrefix = "DataObjects.NET.Database.Drivers.";

    private DomainConfiguration configuration = new DomainConfiguration();
    private Driver driver;
    private ArrayList registeredTypes = new ArrayList();
    private Catalog databaseModel;
    private GlobalCache globalCache = new GlobalCache();

    /// <summary>The object model; null until <see cref="Build"/> has run.</summary>
    internal Model objectModel;

    /// <summary>Gets the configuration.</summary>
    public DomainConfiguration Configuration
    {
      get { return configuration; }
    }

    /// <summary>Gets the driver of the domain's database.</summary>
    public Driver InternalDriver
    {
      get { return driver; }
    }

    /// <summary>Gets the driver's <see cref="Database.Utils"/>.</summary>
    public Database.Utils Utils
    {
      get { return driver.Utils; }
    }

    /// <summary>Gets the driver's <see cref="Info"/>.</summary>
    public Info DriverInfo
    {
      get { return driver.Info; }
    }

    /// <summary>Gets the full-text driver; null (no full-text driver is in the build).</summary>
    public FtsDriver FtsDriver
    {
      get { return null; }
    }

    /// <summary>Gets the registered persistent types, in the order of registration.</summary>
    public System.Type[] RegisteredTypes
    {
      get { return (System.Type[])registeredTypes.ToArray(typeof(System.Type)); }
    }

    /// <summary>Gets the object model; null until <see cref="Build"/> has run.</summary>
    public Model ObjectModel
    {
      get { return objectModel; }
    }

    /// <summary>Gets the persistent types of the object model.</summary>
    public TypeCollection Types
    {
      get { return objectModel.Types; }
    }

    /// <summary>Gets the database model; null until <see cref="Build"/> has run.</summary>
    public Catalog DatabaseModel
    {
      get { return databaseModel; }
    }

    internal GlobalCache GlobalCache
    {
      get { return globalCache; }
    }

    /// <summary>
    /// Registers persistent types (classes derived from <see cref="DataObject"/>).
    /// </summary>
    public void RegisterTypes(params System.Type[] types)
    {
      registeredTypes.AddRange(types);
    }

    /// <summary>
    /// Builds the object model from the registered types, the database model from the object model,
    /// and creates or updates the schema on the server.
    /// </summary>
    /// <param name="updateMode">How the existing database schema is treated.</param>
    public void Build(DomainUpdateMode updateMode)
    {
      objectModel = new ObjectModelBuilder(this).Build();
      databaseModel = new DatabaseModelBuilder(this).BuildModel();
      driver.DetectRdbmsVersion();
      new DatabaseUpdater(this).Update(updateMode);
    }

    /// <summary>
    /// Creates a <see cref="Session"/>: opens a connection and creates the driver's persister for it.
    /// </summary>
    public Session CreateSession()
    {
      return new Session(this);
    }

    /// <summary>
    /// Gets the synonym of the namespace used in schema object names; null when it has none.
    /// </summary>
    public string GetNamespaceSynonym(string ns)
    {
      return null;
    }

    /// <summary>
    /// Writes a message about the build to the debug output.
    /// </summary>
    public void LogDebugEvent(string message)
    {
      System.Diagnostics.Debug.WriteLine(message);
    }

    /// <summary>Runs the static constructors of the drivers in the application directory; they register their schemes.</summary>
    private static void EnsureDriversRegistered()
    {
      foreach (string file in Directory.GetFiles(System.AppContext.BaseDirectory, DriverAssemblyPrefix + "*.dll"))
        foreach (System.Type type in Assembly.Load(AssemblyName.GetAssemblyName(file)).GetTypes())
          if (type.IsSubclassOf(typeof(Driver)))
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Domain"/> class: parses the URL and creates the
    /// driver registered for its scheme.
    /// </summary>
    /// <param name="connectionUrl">The connection URL, e.g. <c>firebird://user:password@host:3050//path/db.fdb</c>.</param>
    /// <exception cref="Exceptions.InvalidConnectionUrlException">The URL is malformed.</exception>
    public Domain(string connectionUrl)
    {
      ConnectionInfo connectionInfo = new ConnectionInfo(connectionUrl);
      configuration.InternalConnectionInfo = connectionInfo;
      EnsureDriversRegistered();
      driver = (Driver)System.Activator.CreateInstance(Driver.RegisteredDrivers[connectionInfo.Scheme], connectionInfo, this);
    }
  }
}

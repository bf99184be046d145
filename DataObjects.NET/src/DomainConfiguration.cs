namespace DataObjects.NET
{
  /// <summary>
  /// Settings of a <see cref="Domain"/>; they are read when the domain is built.
  /// </summary>
  public class DomainConfiguration
  {
    private CultureCollection cultures = new CultureCollection();
    private string identifierPrefix = "";
    private DomainNamingMode namingMode = DomainNamingMode.Default;
    private DomainDatabaseOptions databaseOptions = DomainDatabaseOptions.Default;
    private ConnectionInfo internalConnectionInfo;

    /// <summary>Gets the cultures; the first one added is the default culture.</summary>
    public CultureCollection Cultures
    {
      get { return cultures; }
    }

    /// <summary>Gets or sets the database options.</summary>
    public DomainDatabaseOptions DatabaseOptions
    {
      get { return databaseOptions; }
      set { databaseOptions = value; }
    }

    /// <summary>Gets or sets the prefix of the names of schema objects.</summary>
    public string IdentifierPrefix
    {
      get { return identifierPrefix; }
      set { identifierPrefix = value; }
    }

    /// <summary>Gets the prefix of the names of recycled (kept instead of dropped) tables.</summary>
    public string RecyclerIdentifierPrefix
    {
      get { return "Recycled-"; }
    }

    /// <summary>Gets or sets how the names of schema objects are built.</summary>
    public DomainNamingMode NamingMode
    {
      get { return namingMode; }
      set { namingMode = value; }
    }

    /// <summary>Gets or sets the parsed connection URL.</summary>
    public ConnectionInfo InternalConnectionInfo
    {
      get { return internalConnectionInfo; }
      set { internalConnectionInfo = value; }
    }
  }
}

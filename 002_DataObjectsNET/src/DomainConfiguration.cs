namespace DataObjects.NET
{
  using System;

  /// <summary>
  /// Settings of a <see cref="Domain"/>; they are read when the domain is built.
  /// </summary>
  public class DomainConfiguration
  {
    private CultureCollection cultures = new CultureCollection();
    private DomainDatabaseOptions databaseOptions = DomainDatabaseOptions.Default;
    private string identifierPrefix = "";
    private string recyclerIdentifierPrefix = "Recycled-";
    private DomainNamingMode namingMode = DomainNamingMode.Default;
    private string schema;
    private ConnectionInfo internalConnectionInfo;

    /// <summary>Gets or sets the cultures; the first one added is the default culture.</summary>
    public CultureCollection Cultures
    {
      get { return cultures; }
      set { cultures = value; }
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

    /// <summary>Gets or sets the prefix of the names of recycled (kept instead of dropped) tables.</summary>
    public string RecyclerIdentifierPrefix
    {
      get { return recyclerIdentifierPrefix; }
      set { recyclerIdentifierPrefix = value; }
    }

    /// <summary>Gets or sets how the names of schema objects are built.</summary>
    public DomainNamingMode NamingMode
    {
      get { return namingMode; }
      set { namingMode = value; }
    }

    /// <summary>Gets or sets the database schema; null means the driver's default schema.</summary>
    public string Schema
    {
      get { return schema; }
      set { schema = value; }
    }

    /// <summary>Gets or sets the parsed connection URL.</summary>
    public ConnectionInfo InternalConnectionInfo
    {
      get { return internalConnectionInfo; }
      set { internalConnectionInfo = value; }
    }
  }
}

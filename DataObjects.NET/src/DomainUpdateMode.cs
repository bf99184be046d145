namespace DataObjects.NET
{
  /// <summary>
  /// How <see cref="Domain.Build"/> treats the existing database schema.
  /// </summary>
  public enum DomainUpdateMode
  {
    /// <summary>Drops the existing schema and creates it anew.</summary>
    Recreate,
    /// <summary>Reads the existing schema and changes it to fit the model.</summary>
    Perform
  }
}

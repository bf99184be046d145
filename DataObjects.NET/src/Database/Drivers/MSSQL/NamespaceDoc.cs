namespace DataObjects.NET.Database.Drivers.MSSQL
{

  /// <summary>
  /// Contains entities and methods that maintains support for Microsoft SQL Server
  /// databases in <see cref="DataObjects.NET"/>.
  /// </summary>
  internal class NamespaceDoc
  {
  }
}

using System;
using System.Globalization;
using FirebirdSql.Data.FirebirdClient;

namespace DataObjects.NET.Tests
{
  /// <summary>
  /// Fresh databases on the local Firebird server (started by .ci/firebird.sh) and domains on them.
  /// </summary>
  internal static class TestDatabase
  {
    internal static string ConnectionString(string name)
    {
      return "DataSource=localhost;Port=3050;Database=/tmp/dataobjects-" + name + ".fdb;User=SYSDBA;Password=masterkey;Charset=UTF8;Dialect=3;Pooling=false";
    }

    /// <summary>Creates (or overwrites) the database and gives its URL.</summary>
    internal static string Create(string name)
    {
      FbConnection.CreateDatabase(ConnectionString(name), 8192, true, true);
      return "firebird://SYSDBA:masterkey@localhost:3050/tmp/dataobjects-" + name + ".fdb";
    }

    internal static Domain Build(string url, DomainUpdateMode mode, params System.Type[] types)
    {
      Domain domain = new Domain(url);
      domain.Configuration.Cultures.Add(new Culture("En", "English", new CultureInfo("en-US")));
      domain.RegisterTypes(types);
      domain.Build(mode);
      return domain;
    }

    internal static object Scalar(string name, string sql)
    {
      using (FbConnection connection = new FbConnection(ConnectionString(name))) {
        connection.Open();
        using (FbCommand command = new FbCommand(sql, connection))
          return command.ExecuteScalar();
      }
    }
  }
}

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DataObjects.NET.Database.Drivers.Firebird;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;
using Xunit;

namespace DataObjects.NET.Tests
{
  public class DomainModelTests
  {
    internal static Domain BuildModel(DomainNamingMode mode, string prefix, params System.Type[] types)
    {
      return BuildModel(TestDatabase.Create("model-" + mode), DomainUpdateMode.Recreate, mode, prefix, types);
    }

    private static Domain BuildModel(string url, DomainUpdateMode update, DomainNamingMode mode, string prefix, params System.Type[] types)
    {
      Domain domain = new Domain(url);
      domain.Configuration.Cultures.Add(new Culture("En", "English", new CultureInfo("en-US")));
      domain.Configuration.NamingMode = mode;
      domain.Configuration.IdentifierPrefix = prefix;
      domain.RegisterTypes(typeof(Person), typeof(Employee));
      domain.RegisterTypes(types);
      domain.Build(update);
      return domain;
    }

    private static string[] ColumnNames(Table table)
    {
      return table.Columns.Cast<Column>().Select(c => c.Name).ToArray();
    }

    [Fact]
    public void BuildGivesTheCatalogOfTheModel()
    {
      Domain domain = BuildModel(DomainNamingMode.Default, "");
      Schema schema = domain.DatabaseModel.DefaultSchema;
      Table person = schema.Tables["Person"];
      Assert.Equal(new[] { "ID", "Name", "Age", "Height", "Home.City", "Home.Zip", "Friend" }, ColumnNames(person));
      Assert.Equal(SqlType.VarChar, person.Columns["Name"].SqlType);
      Assert.Equal(40, person.Columns["Name"].Size);
      Assert.Equal(SqlType.SmallInt, person.Columns["Age"].SqlType);
      Assert.Equal(SqlType.Float, person.Columns["Height"].SqlType);
      Assert.Equal(SqlType.Int64, person.Columns["Friend"].SqlType);
      Assert.Equal("ID", person.Indexes.PrimaryIndex.Columns[0].Name);
      Assert.Equal(new[] { "ID", "Title" }, ColumnNames(schema.Tables["Employee"]));
      Assert.Equal(new[] { "ID-1", "ID-2" }, ColumnNames(schema.Tables["Person-Children"]));
      Assert.Equal(new[] { "ID", "TypeID", "VersionID", "Permissions", "FastLoadData" }, ColumnNames(schema.Tables["DataObject"]));
      View employeeView = schema.Views["Employee-View"];
      Assert.NotNull(employeeView.Columns["Name"]);
      Assert.NotNull(employeeView.Columns["Title"]);
      Assert.Same(schema.SysTypesTable, schema.Tables["SysTypes"]);

      StringWriter dump = new StringWriter();
      schema.Dump(dump, "");
      Assert.Contains("FK_Person_Friend (ForeignKeyConstraint)", dump.ToString());
      Assert.Contains("Person-Children-View (View)", dump.ToString());
      StringWriter modelDump = new StringWriter();
      domain.ObjectModel.Dump(modelDump, "");
      Assert.Contains("Employee (Type):", modelDump.ToString());
      Assert.Contains("Height (SingleField):", modelDump.ToString());
    }

    [Theory]
    [InlineData(DomainNamingMode.Uppercase, "App_")]
    [InlineData(DomainNamingMode.Lowercase, "")]
    public void NamingModeAndPrefixShapeTheNames(DomainNamingMode mode, string prefix)
    {
      Func<string, string> name = s => mode == DomainNamingMode.Uppercase ? s.ToUpper() : s.ToLower();
      string url = TestDatabase.Create("model-" + mode);
      Domain domain = BuildModel(url, DomainUpdateMode.Recreate, mode, prefix, typeof(Tagged));
      Key key, taggedKey;
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(System.Data.IsolationLevel.Snapshot);
        Employee employee = (Employee)session.CreateObject(typeof(Employee));
        employee.Name = "Max";
        ((DataObjectCollection)employee.Children).Add(employee);
        Tagged tagged = (Tagged)session.CreateObject(typeof(Tagged));
        tagged.Tags.Add("t");
        session.Commit();
        key = employee.Key;
        taggedKey = tagged.Key;
      }

      // The update build changes the Employee table (Manager adds a column) and adds LocalTagged's table.
      domain = BuildModel(url, DomainUpdateMode.Perform, mode, prefix, typeof(Manager), typeof(Tagged), typeof(LocalTagged));
      Schema schema = domain.DatabaseModel.DefaultSchema;
      Assert.Equal(name(prefix + "SysInfo"), domain.InternalDriver.NamingManager.GetSysInfoTableName());
      Assert.Same(schema.SysInfoTable, schema.Tables[name(prefix + "SysInfo")]);
      Assert.Equal(new[] { "ID", "Name", "Age", "Height", "Home.City", "Home.Zip", "Friend" }.Select(name),
        ColumnNames(schema.Tables[name(prefix + "Person")]));
      Assert.Null(schema.Tables["Person"]);
      Assert.NotNull(schema.Views[name(prefix + "Employee-View")]);
      Assert.Equal(new[] { "ID", "Title", "Level" }.Select(name), ColumnNames(schema.Tables[name(prefix + "Employee")]));
      Assert.Equal(0, Convert.ToInt32(TestDatabase.Scalar("model-" + mode,
        "select count(*) from rdb$relations where rdb$relation_name starting with '__'")));

      // Objects and collections are read back, stored and queried under these names after the update build.
      using (Session session = domain.CreateSession()) {
        Employee employee = (Employee)session[key];
        Assert.Equal("Max", employee.Name);
        Assert.Same(employee, ((DataObjectCollection)employee.Children).Cast<Employee>().Single());
        Assert.Equal("t", ((Tagged)session[taggedKey]).Tags.Cast<string>().Single());
        session.BeginTransaction(System.Data.IsolationLevel.Snapshot);
        Manager manager = (Manager)session.CreateObject(typeof(Manager));
        manager.Level = 2;
        ((LocalTagged)session.CreateObject(typeof(LocalTagged))).Place = "p";
        session.Commit();
        string level = domain.Utils.QuoteIdentifier(name("Level"));
        Assert.Same(manager, session.Query(typeof(Manager), level + " = 2", "", 0).Single());
      }
    }

    [Fact]
    public void ConnectionUrlIsParsedAndChecked()
    {
      ConnectionInfo info = new ConnectionInfo("firebird://SYSDBA@localhost/data/x.fdb?Role=admin");
      Assert.Equal("localhost", info.Host);
      Assert.Equal(0, info.Port);
      Assert.Equal("SYSDBA", info.User);
      Assert.Equal("", info.Password);
      Assert.Equal("data/x.fdb", info.Database);
      Assert.Equal("admin", info.Params["Role"]);
      Assert.Throws<InvalidConnectionUrlException>(() => new ConnectionInfo("firebird:localhost/x.fdb"));
      Assert.Throws<InvalidConnectionUrlException>(() => new ConnectionInfo("firebird://localhost:port/x.fdb"));

      Domain domain = new Domain("firebird://SYSDBA:master;key@localhost/tmp/x.fdb");
      Assert.IsType<FirebirdDriver>(domain.InternalDriver);
      Assert.Throws<InvalidConnectionUrlException>(() => domain.InternalDriver.CreateConnection());
    }
  }
}

using System;
using DataObjects.NET.Exceptions;
using Xunit;

namespace DataObjects.NET.Tests
{
  public class SchemaTests
  {
    [Fact]
    public void RecreateCreatesSystemAndTypeTables()
    {
      string url = TestDatabase.Create("recreate");
      TestDatabase.Build(url, DomainUpdateMode.Recreate, typeof(Person), typeof(Employee));
      Assert.Equal(7, Convert.ToInt32(TestDatabase.Scalar("recreate",
        "select count(*) from rdb$relations where rdb$relation_name in " +
        "('SysInfo', 'SysTypes', 'SysObjectDefs', 'DataObject', 'Person', 'Employee', 'Person-Children')")));
      Assert.Equal(4, Convert.ToInt32(TestDatabase.Scalar("recreate",
        "select count(*) from rdb$relations where rdb$view_blr is not null and rdb$system_flag = 0")));
      Assert.Equal(3, Convert.ToInt32(TestDatabase.Scalar("recreate", "select count(*) from \"SysTypes\"")));
      Assert.StartsWith("DataObjects.NET.Tests, Version=", (string)TestDatabase.Scalar("recreate",
        "select \"Value\" from \"SysInfo\" where \"Name\" = 'DataObjects.NET.Tests'"));
      Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar("recreate",
        "select count(*) from rdb$generators where rdb$generator_name = 'DataObject-ID$IdGenerator'")));

      // Recreating drops what exists, rows included.
      TestDatabase.Scalar("recreate", "insert into \"SysInfo\" (\"Name\", \"Value\") values ('Probe', 'x') returning \"Name\"");
      TestDatabase.Build(url, DomainUpdateMode.Recreate, typeof(Person));
      Assert.Equal(0, Convert.ToInt32(TestDatabase.Scalar("recreate",
        "select count(*) from rdb$relations where rdb$relation_name = 'Employee'")));
      Assert.Equal(0, Convert.ToInt32(TestDatabase.Scalar("recreate", "select count(*) from \"SysInfo\" where \"Name\" = 'Probe'")));
    }

    [Fact]
    public void UpdateAddsTheNewColumnAndKeepsRows()
    {
      string url = TestDatabase.Create("update");
      Domain domain = TestDatabase.Build(url, DomainUpdateMode.Recreate, typeof(Person), typeof(Employee));
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(System.Data.IsolationLevel.Snapshot);
        Employee employee = (Employee)session.CreateObject(typeof(Employee));
        employee.Name = "Ann";
        employee.Title = "Clerk";
        session.Commit();
      }
      // An older Person table: "Age" an integer and "Height" nullable, null in Ann's row; the update rebuilds it.
      TestDatabase.Scalar("update", "alter table \"Person\" alter \"Age\" type integer");
      TestDatabase.Scalar("update", "alter table \"Person\" alter \"Height\" drop not null");
      TestDatabase.Scalar("update", "update \"Person\" set \"Height\" = null");

      TestDatabase.Build(url, DomainUpdateMode.Perform, typeof(Person), typeof(Employee), typeof(Manager));
      Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar("update",
        "select count(*) from rdb$relation_fields where rdb$relation_name = 'Employee' and rdb$field_name = 'Level'")));
      Assert.Equal("Clerk", TestDatabase.Scalar("update", "select \"Title\" from \"Employee\""));
      Assert.Equal("Ann", TestDatabase.Scalar("update", "select \"Name\" from \"Person\""));
      Assert.Equal(0f, Convert.ToSingle(TestDatabase.Scalar("update", "select \"Height\" from \"Person\"")));
      Assert.Equal(4, Convert.ToInt32(TestDatabase.Scalar("update", "select count(*) from \"SysTypes\"")));
    }

    [Fact]
    public void UpdateDropsARemovedTypeAndOnlyItsRows()
    {
      string url = TestDatabase.Create("unregister");
      Domain domain = TestDatabase.Build(url, DomainUpdateMode.Recreate, typeof(Person), typeof(Employee), typeof(Manager));
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(System.Data.IsolationLevel.Snapshot);
        // The manager gets id 3, the type id of Employee: only the manager's rows may go.
        ((Employee)session.CreateObject(typeof(Employee))).Name = "Ann";
        ((Employee)session.CreateObject(typeof(Employee))).Name = "Bob";
        ((Manager)session.CreateObject(typeof(Manager))).Name = "Max";
        session.Commit();
      }

      TestDatabase.Build(url, DomainUpdateMode.Perform, typeof(Person), typeof(Employee));
      Assert.Equal(0, Convert.ToInt32(TestDatabase.Scalar("unregister",
        "select count(*) from rdb$relation_fields where rdb$relation_name = 'Employee' and rdb$field_name = 'Level'")));
      Assert.Equal("Ann,Bob", TestDatabase.Scalar("unregister", "select list(\"Name\") from (select \"Name\" from \"Person\" order by 1)"));
      Assert.Equal(2, Convert.ToInt32(TestDatabase.Scalar("unregister", "select count(*) from \"DataObject\"")));
      Assert.Equal(3, Convert.ToInt32(TestDatabase.Scalar("unregister", "select count(*) from \"SysTypes\"")));
    }

    [Fact]
    public void BuildWithoutTypesFails()
    {
      Domain domain = new Domain("firebird://SYSDBA:masterkey@localhost/tmp/dataobjects-none.fdb");
      domain.Configuration.Cultures.Add(new Culture("En", "English", System.Globalization.CultureInfo.InvariantCulture));
      DataObjectsDotNetException e = Assert.Throws<DataObjectsDotNetException>(() => domain.Build(DomainUpdateMode.Recreate));
      Assert.Equal("Invalid product key.", e.Message);
    }
  }
}

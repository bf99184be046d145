using System;
using System.Data;
using System.Globalization;
using DataObjects.NET.Exceptions;
using Xunit;

namespace DataObjects.NET.Tests
{
  public class SessionDomain
  {
    public readonly Domain Domain;

    public SessionDomain()
    {
      Domain = new Domain(TestDatabase.Create("session"));
      Domain.Configuration.Cultures.Add(new Culture("En", "English", new CultureInfo("en-US")));
      Domain.Configuration.Cultures.Add(new Culture("De", "German", new CultureInfo("de-DE")));
      Domain.RegisterTypes(typeof(Person), typeof(Employee), typeof(Badge));
      Domain.Build(DomainUpdateMode.Recreate);
    }
  }

  public class SessionTests : IClassFixture<SessionDomain>
  {
    private readonly Domain domain;

    public SessionTests(SessionDomain fixture)
    {
      domain = fixture.Domain;
    }

    private Key CreateEmployee(string name)
    {
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Employee employee = (Employee)session.CreateObject(typeof(Employee));
        employee.Name = name;
        employee.Title = "Clerk";
        session.Commit();
        return employee.Key;
      }
    }

    [Fact]
    public void CreatedObjectsAreReadBackInANewSession()
    {
      Key friendKey = CreateEmployee("Bob");
      string text;
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Employee employee = (Employee)session.CreateObject(typeof(Employee));
        employee.Name = "Ann";
        employee.Age = 42;
        employee.Height = 1.75f;
        employee.Home = new Address { City = "Oslo", Zip = 150 };
        employee.Friend = (Person)session[friendKey];
        session.Commit();
        text = employee.Key.ToString();
      }
      using (Session session = domain.CreateSession()) {
        Employee employee = (Employee)session[Key.Parse(text, session)];
        Assert.Equal(text, employee.Key.ToString());
        Assert.Equal("Ann", employee.Name);
        Assert.Equal((short)42, employee.Age);
        Assert.Equal(1.75f, employee.Height);
        Assert.Equal("Oslo", employee.Home.City);
        Assert.Equal((short)150, employee.Home.Zip);
        Assert.Equal("Bob", employee.Friend.Name);
        Assert.Same(employee.Friend, session[friendKey]);
      }
    }

    [Fact]
    public void ChangesAreSavedAndAStaleVersionConflicts()
    {
      Key key = CreateEmployee("Cid");
      using (Session first = domain.CreateSession())
      using (Session second = domain.CreateSession()) {
        first.BeginTransaction(IsolationLevel.ReadCommitted);
        Employee stale = (Employee)first[key];
        Assert.Equal("Clerk", stale.Title);
        second.BeginTransaction(IsolationLevel.Snapshot);
        ((Employee)second[key]).Title = "Boss";
        second.Commit();
        Assert.Throws<InstanceVersionChangedException>(() => stale.Title = "Chief");
        Assert.Equal("Clerk", stale.Title);
        first.Rollback();
      }
      using (Session session = domain.CreateSession())
        Assert.Equal("Boss", ((Employee)session[key]).Title);
    }

    [Fact]
    public void DeletedObjectIsGoneAndALockedOneRefusesOtherWriters()
    {
      Key deleted = CreateEmployee("Dan");
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        session[deleted].Remove();
        session.Commit();
      }
      using (Session session = domain.CreateSession())
        Assert.Null(session[deleted]);

      Key locked = CreateEmployee("Eve");
      using (Session owner = domain.CreateSession())
      using (Session other = domain.CreateSession()) {
        owner.BeginTransaction(IsolationLevel.Snapshot);
        owner[locked].Lock(LockType.Exclusive);
        other.BeginTransaction(IsolationLevel.Snapshot);
        Employee employee = (Employee)other[locked];
        Assert.Throws<DeadlockException>(() => employee.Title = "Locked");
        other.Rollback();
        owner.Commit();
      }
    }

    [Fact]
    public void DeletingAReferencedObjectClearsTheReference()
    {
      Key referring = CreateEmployee("Hal");
      Key referred = CreateEmployee("Ida");
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        ((Person)session[referring]).Friend = (Person)session[referred];
        session.Commit();
      }
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        session[referred].Remove();
        session.Commit();
      }
      using (Session session = domain.CreateSession()) {
        Employee employee = (Employee)session[referring];
        Assert.Null(employee.Friend);
        Assert.Equal("Hal", employee.Name);
      }
    }

    [Fact]
    public void RollbackAndRollbackToSavepointUndoChanges()
    {
      Key key = CreateEmployee("Fay");
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Employee employee = (Employee)session[key];
        employee.Title = "Temp";
        session.Rollback();
        Assert.Equal("Clerk", employee.Title);

        session.BeginTransaction(IsolationLevel.Snapshot);
        employee.Title = "Kept";
        session.CreateSavepoint("Before");
        employee.Title = "Undone";
        session.RollbackToSavepoint("Before");
        Assert.Equal("Kept", employee.Title);
        session.Commit();
      }
      using (Session session = domain.CreateSession())
        Assert.Equal("Kept", ((Employee)session[key]).Title);
    }

    [Fact]
    public void ValidatorsAndCorrectorsRunOnSet()
    {
      Key key = CreateEmployee("Gus");
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Employee employee = (Employee)session[key];
        int version = employee.VersionID;
        Assert.Throws<ArgumentNullException>(() => employee.Name = null);
        Assert.Equal("Gus", employee.Name);
        Assert.Equal(version, employee.VersionID);
        employee.Age = -5;
        Assert.Equal((short)0, employee.Age);
        session.Commit();
      }
    }

    [Fact]
    public void AliasAndStructMemberPathNameTheFieldsValues()
    {
      Key key = CreateEmployee("Jo");
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Employee employee = (Employee)session[key];
        employee.SetProperty("Years", (short)15);
        employee.Home = new Address { City = "Rome", Zip = 3 };
        employee.SetProperty("Home.City", "Bern");
        Assert.Equal((short)15, employee.Age);
        Assert.Equal("Bern", employee.Home.City);
        Assert.Equal((short)3, employee.GetProperty("Home.Zip"));
        session.Commit();
      }
      using (Session session = domain.CreateSession()) {
        Employee employee = (Employee)session[key];
        Assert.Equal((short)15, employee.GetProperty("Years"));
        Assert.Equal("Bern", employee.GetProperty("Home.City"));
        Assert.Equal((short)3, employee.Home.Zip);
      }
    }

    [Fact]
    public void AccessValidatorRefusesARead()
    {
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Badge badge = (Badge)session.CreateObject(typeof(Badge));
        badge.Code = "X";
        Assert.Throws<AccessValidationException>(() => badge.Code);
        session.Commit();
      }
    }

    [Fact]
    public void TranslatableValuesAreKeptPerCulture()
    {
      Culture german = domain.Configuration.Cultures[1];
      Key key;
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Badge badge = (Badge)session.CreateObject(typeof(Badge));
        badge.Label = "Hello";
        badge.SetProperty("Label", german, "Hallo");
        session.Commit();
        key = badge.Key;
      }
      using (Session session = domain.CreateSession()) {
        Badge badge = (Badge)session[key];
        Assert.Equal("Hello", badge.Label);
        Assert.Equal("Hallo", badge.GetProperty("Label", german));
      }
    }
  }
}

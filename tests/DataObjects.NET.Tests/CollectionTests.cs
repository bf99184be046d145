using System.Collections;
using System.Data;
using System.Linq;
using DataObjects.NET.Database.Drivers.Firebird;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace DataObjects.NET.Tests
{
  public class CollectionDomain
  {
    public readonly Domain Domain;

    public CollectionDomain()
    {
      Domain = TestDatabase.Build(TestDatabase.Create("collection"), DomainUpdateMode.Recreate,
        typeof(Person), typeof(Employee), typeof(Tagged), typeof(LocalTagged), typeof(OutletTagged));
    }
  }

  public class CollectionTests : IClassFixture<CollectionDomain>
  {
    private readonly Domain domain;

    public CollectionTests(CollectionDomain fixture)
    {
      domain = fixture.Domain;
    }

    private static string[] Sorted(IEnumerable items)
    {
      return items.Cast<object>().Select(i => i is Person ? ((Person)i).Name : (string)i).OrderBy(s => s).ToArray();
    }

    private Key[] CreateFilled(params string[] items)
    {
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Employee parent = (Employee)session.CreateObject(typeof(Employee));
        parent.Name = "Parent";
        Tagged tagged = (Tagged)session.CreateObject(typeof(Tagged));
        foreach (string item in items) {
          Employee child = (Employee)session.CreateObject(typeof(Employee));
          child.Name = item;
          ((DataObjectCollection)parent.Children).Add(child);
          tagged.Tags.Add(item);
        }
        session.Commit();
        return new Key[] { parent.Key, tagged.Key };
      }
    }

    [Fact]
    public void CollectionsComeBackInANewSession()
    {
      Key[] keys = CreateFilled("a", "b", "c");
      using (Session session = domain.CreateSession()) {
        DataObjectCollection children = (DataObjectCollection)((Person)session[keys[0]]).Children;
        Assert.Equal(3, children.Count);
        Assert.Equal(new[] { "a", "b", "c" }, Sorted(children));
        ValueTypeCollection tags = ((Tagged)session[keys[1]]).Tags;
        Assert.Equal(3, tags.Count);
        Assert.Equal(new[] { "a", "b", "c" }, Sorted(tags));
      }
    }

    [Fact]
    public void RemoveAndClearAreSaved()
    {
      Key[] keys = CreateFilled("x", "y");
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        DataObjectCollection children = (DataObjectCollection)((Person)session[keys[0]]).Children;
        children.Remove(children.Cast<Person>().First(p => p.Name == "x"));
        ((Tagged)session[keys[1]]).Tags.Remove("y");
        session.Commit();
      }
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        DataObjectCollection children = (DataObjectCollection)((Person)session[keys[0]]).Children;
        Assert.Equal(new[] { "y" }, Sorted(children));
        ValueTypeCollection tags = ((Tagged)session[keys[1]]).Tags;
        Assert.Equal(new[] { "x" }, Sorted(tags));
        children.Clear();
        tags.Clear();
        session.Commit();
      }
      using (Session session = domain.CreateSession()) {
        Assert.Equal(0, ((DataObjectCollection)((Person)session[keys[0]]).Children).Count);
        Assert.Equal(0, ((Tagged)session[keys[1]]).Tags.Count);
      }
    }

    [Fact]
    public void InheritedValueTypeCollectionIsKeptForDescendants()
    {
      Key[] keys = new Key[2];
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        keys[0] = session.CreateObject(typeof(LocalTagged)).Key;
        keys[1] = session.CreateObject(typeof(OutletTagged)).Key;
        foreach (Key key in keys) {
          ((Tagged)session[key]).Tags.Add("p");
          ((Tagged)session[key]).Tags.Add("q");
        }
        session.Commit();
      }
      using (Session session = domain.CreateSession())
        foreach (Key key in keys)
          Assert.Equal(new[] { "p", "q" }, Sorted(((Tagged)session[key]).Tags));
    }

    [Fact]
    public void QueryReturnsTheMatchingObjectsInOrder()
    {
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        foreach (short age in new short[] { 40, 10, 30, 20 }) {
          Employee employee = (Employee)session.CreateObject(typeof(Employee));
          employee.Name = "Q" + age;
          employee.Title = "Queried";
          employee.Age = age;
        }
        session.Commit();
      }
      using (Session session = domain.CreateSession()) {
        string condition = "\"Title\" = 'Queried' and \"Age\" >= 20";
        DataObject[] all = session.Query(typeof(Employee), condition, "\"Age\"", 0);
        Assert.Equal(new short[] { 20, 30, 40 }, all.Select(o => ((Employee)o).Age).ToArray());
        DataObject[] first = session.Query(typeof(Employee), condition, "\"Age\"", 2);
        Assert.Equal(new short[] { 20, 30 }, first.Select(o => ((Employee)o).Age).ToArray());
        // A fetch with a top stops at it also when each row is a single value.
        using (FbConnection connection = new FbConnection(TestDatabase.ConnectionString("collection"))) {
          connection.Open();
          FbCommand command = new FbCommand("select \"Title\" from \"Employee\" where \"Title\" = 'Queried'", connection);
          Assert.Equal(2, new FirebirdPersisterForCollections(session.Persister).ExecuteAndFetchItems(command, 2).Count);
        }
      }
    }
  }
}

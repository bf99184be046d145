using System;
using System.Data;
using System.Globalization;
using DataObjects.NET;
using DataObjects.NET.Attributes;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;
using DataObjects.NET.Helpers;
using FirebirdSql.Data.FirebirdClient;

namespace DataObjects.NET.Example
{
  /// <summary>An author of books.</summary>
  public class Author : DataObject
  {
    [Persistent, Length(80)]
    [Validator(typeof(DisallowNull))]
    public string Name { get { return (string)GetProperty("Name"); } set { SetProperty("Name", value); } }

    [Persistent, PropertyType(typeof(Book))]
    public DataObjectCollection Books { get { return (DataObjectCollection)GetProperty("Books"); } }
  }

  /// <summary>A book with its author.</summary>
  public class Book : DataObject
  {
    [Persistent, Length(120)]
    public string Title { get { return (string)GetProperty("Title"); } set { SetProperty("Title", value); } }

    [Persistent]
    public short Year { get { return (short)GetProperty("Year"); } set { SetProperty("Year", value); } }

    [Persistent]
    public Author Author { get { return (Author)GetProperty("Author"); } set { SetProperty("Author", value); } }
  }

  /// <summary>
  /// Builds a domain on the Firebird server given by the first argument or DATAOBJECTS_URL
  /// (by default the local server), prints the schema it created, then creates, reads, changes,
  /// queries and deletes objects.
  /// </summary>
  public static class Program
  {
    public static void Main(string[] args)
    {
      string url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("DATAOBJECTS_URL");
      if (string.IsNullOrEmpty(url))
        url = "firebird://SYSDBA:masterkey@localhost:3050/var/lib/firebird/3.0/data/example.fdb";
      Domain domain = new Domain(url);
      domain.Configuration.Cultures.Add(new Culture("En", "English", new CultureInfo("en-US")));
      domain.RegisterTypes(typeof(Author), typeof(Book));
      // The example starts on a new, empty database file.
      FbConnection.CreateDatabase(domain.InternalDriver.CreateConnection().ConnectionString, 8192, true, true);
      domain.Build(DomainUpdateMode.Recreate);
      Console.WriteLine("Domain built on " + url);
      foreach (Table table in domain.DatabaseModel.DefaultSchema.Tables) {
        Console.Write("  table " + table.Name + " (");
        for (int i = 0; i < table.Columns.Count; i++)
          Console.Write((i > 0 ? ", " : "") + table.Columns[i].Name);
        Console.WriteLine(")");
      }
      foreach (View view in domain.DatabaseModel.DefaultSchema.Views)
        Console.WriteLine("  view " + view.Name);

      Key bookKey;
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Author author = (Author)session.CreateObject(typeof(Author));
        author.Name = "Mary Shelley";
        Book book = (Book)session.CreateObject(typeof(Book));
        book.Title = "Frankenstein";
        book.Year = 1818;
        book.Author = author;
        author.Books.Add(book);
        Book second = (Book)session.CreateObject(typeof(Book));
        second.Title = "The Last Man";
        second.Year = 1826;
        second.Author = author;
        author.Books.Add(second);
        session.Commit();
        bookKey = book.Key;
        Console.WriteLine("Created " + bookKey + ": " + book.Title + " by " + author.Name);
      }
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Book book = (Book)session[Key.Parse(bookKey.ToString(), session)];
        Console.WriteLine("Read back in a new session: " + book.Title + ", " + book.Year + ", by " + book.Author.Name +
          ", who has " + book.Author.Books.Count + " books");
        foreach (Book found in session.Query(typeof(Book), "\"Year\" < 1830", "\"Year\"", 0))
          Console.WriteLine("Query \"Year\" < 1830 found: " + found.Title + " (" + found.Year + ")");
        book.Year = 1831;
        Console.WriteLine("Changed the year to " + book.Year + ", version " + book.VersionID);
        try {
          book.Author.Name = null;
        }
        catch (Exception e) {
          Console.WriteLine("The validator refused a null name: " + e.GetType().Name + ", the name stays \"" + book.Author.Name + "\"");
        }
        session.Commit();
      }
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        session[bookKey].Remove();
        session.Commit();
      }
      using (Session session = domain.CreateSession()) {
        session.BeginTransaction(IsolationLevel.Snapshot);
        Console.WriteLine("Deleted; the key now finds " + (session[bookKey] == null ? "nothing" : "an object"));
        session.Commit();
      }
    }
  }
}

using System;
using System.Globalization;
using DataObjects.NET;
using DataObjects.NET.Attributes;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.Example
{
  /// <summary>An author of books.</summary>
  public abstract class Author : DataObject
  {
    [Persistent, Length(80)]
    public string Name { get { return (string)GetProperty("Name"); } set { SetProperty("Name", value); } }
  }

  /// <summary>A book with its author.</summary>
  public abstract class Book : DataObject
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
  /// (by default the local server) and prints the schema it created.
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
    }
  }
}

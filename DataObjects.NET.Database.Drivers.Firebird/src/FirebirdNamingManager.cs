/*
 * Produces the Firebird names the base naming manager does not: index names start with the table
 * name, since Firebird index names are unique in the whole database, and each generator is named
 * after the table and column it gives values to. Every name is shortened to the 31 characters
 * Firebird allows, keeping the suffix. Firebird has no full-text indexes, so column names keep
 * the base rules.
 */
using System;
using D=DataObjects.NET.DatabaseModel;
using O=DataObjects.NET.ObjectModel;

namespace DataObjects.NET.Database.Drivers.Firebird
{
  /// <summary>
  /// Naming manager of the Firebird driver.
  /// </summary>
  public class FirebirdNamingManager : NamingManager
  {
    /// <summary>
    /// Gets the index name: table "Orders", index "ByDate" and culture "en" give "Orders-ByDate-en".
    /// </summary>
    public override string GetIndexName(O.Index index, D.Table table, Culture culture)
    {
      string suffix = (culture == null ? "" : ("-" + culture.Name));
      return ShortenIdentifier(table.Name + "-" + index.Name + suffix, suffix.Length);
    }

    /// <summary>
    /// Gets the name of an index the driver proposes, prefixed with the table name.
    /// </summary>
    protected internal override string GetIndexName(string proposedName, D.Table table)
    {
      return ShortenIdentifier(table.Name + "-" + proposedName);
    }

    /// <summary>
    /// Gets the (unquoted) name of the generator giving the values of a table's column:
    /// table "Person" and column "ID" give "Person-ID$IdGenerator".
    /// </summary>
    public string GetGeneratorName(string tableName, string columnName)
    {
      return ShortenIdentifier(tableName + "-" + columnName + "$IdGenerator", 12);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FirebirdNamingManager"/> class.
    /// </summary>
    public FirebirdNamingManager(Driver driver) : base(driver)
    {
    }
  }
}

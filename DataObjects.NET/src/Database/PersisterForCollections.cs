using System;
using System.Collections;
using System.Data;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.FullText;
using DataObjects.NET.ObjectModel;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// Collection operations of a <see cref="Persister"/> in the driver form that addresses collection
  /// tables by table, column names and ids.
  /// </summary>
  public abstract class PersisterForCollections : StatefulUtilityBase
  {
    private Persister persister;

    /// <summary>
    /// Gets the persister this instance works for.
    /// </summary>
    public Persister Persister
    {
      get { return persister; }
    }

    public abstract void SetCommandTimeout(int commandTimeout);
    public abstract void SetTransaction(IDbTransaction transaction);

    public abstract int Count(ISchemaNode table, string ownerIdColumn, long ownerId);
    /// <summary>Gets the least item id of the owner; -1 when there is none.</summary>
    public abstract long Min(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId);
    /// <summary>Gets the greatest item id of the owner; -1 when there is none.</summary>
    public abstract long Max(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId);

    public abstract ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, RangeType rangeType, long length);
    public abstract ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, RangeType rangeType, long length, ArrayList columns);
    public abstract ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long[] ownerIDs, ArrayList columns);
    /// <summary>Loads the items of the owner that match <paramref name="searchCriteria"/> (a list of <see cref="ColumnValue"/>).</summary>
    public abstract ArrayList LoadRange(ISchemaNode table, string ownerColumn, long ownerId, ArrayList searchCriteria, ArrayList columns);

    public abstract void Clear(ISchemaNode table, string ownerIdColumn, long ownerId);
    public abstract void Add(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, ArrayList columnValues);
    /// <summary>Adds an item and returns its generated id.</summary>
    public abstract long Add(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, ArrayList columnValues);
    /// <summary>Adds an item and returns its generated id.</summary>
    public abstract long Add(ISchemaNode table, string itemIdColumn, ArrayList columnValues);
    public abstract void Set(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, ArrayList columnValues);
    public abstract void Remove(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId);

    public abstract string BuildQueryCommandText(bool forSubQuery, bool idOnly, ISchemaNode table, string aliasName, string ownerIdColumn, string itemIdColumn, QueryOptions options, long top, string sqlJoin, string sqlCondition, FtsCondition ftsCondition, string sqlRestriction, string sqlOrderBy, ArrayList columns, ref bool isDistinct);

    public abstract ArrayList ExecuteAndFetchItems(IDbCommand command, long top);
    public abstract ArrayList ExecuteAndFetchItems(Field field, Culture fieldCulture, IDbCommand command, long top, bool distinct);
    public abstract IDataReader ExecuteReader(IDbCommand command);
    public abstract object ExecuteScalar(IDbCommand command);
    public abstract void ExecuteNonQuery(IDbCommand command);

    public PersisterForCollections(Persister persister)
      : base(persister.Driver, persister.Session)
    {
      this.persister = persister;
    }
  }
}

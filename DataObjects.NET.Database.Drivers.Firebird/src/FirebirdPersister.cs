/*
 * Implements the Firebird persistence layer that turns object-level requests into SQL text and
 * runs it through one shared FbCommand. The constructor resolves the quoted names of the system
 * table and its columns once, and every later method reuses them. Each method calls
 * EnsureCommandValid, clears the parameters and replaces CommandText before executing, so one
 * call's state never carries over into the next. Parameters are positional "?" markers, so they
 * must be added in the same order as the markers appear in the text. Reads rely on the column
 * order ID, TypeID, VersionID, Permissions, FastLoadData; query results rely on the order ID,
 * VersionID, TypeID.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using DataObjects.NET;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.ObjectModel;
using DataObjects.NET.FullText;
using DataObjects.NET.FullText.Drivers.Native;
using DataObjects.NET.Exceptions;
using FirebirdSql.Data.FirebirdClient;
using Type = DataObjects.NET.ObjectModel.Type;

namespace DataObjects.NET.Database.Drivers.Firebird
{
  /// <summary>
  /// The <see cref="Persister"/> for the Firebird database server.
  /// </summary>
  public class FirebirdPersister : Persister
  {
    /// <summary>
    /// One command object shared by every method; each call overwrites its text and parameters, so
    /// calls must not overlap.
    /// </summary>
    private FbCommand cmd;
    private FirebirdUtils utils;
    private FirebirdPersisterForCollections collections;
    private StringBuilder sbCmd = new StringBuilder(256);
    private StringBuilder sbCols = new StringBuilder(128);
    private StringBuilder sbVals = new StringBuilder(128);
    /// <summary>
    /// Level the current transaction was begun with.
    /// </summary>
    private IsolationLevel lastIsolationLevel = IsolationLevel.Unspecified;

    /// <summary>
    /// Quoted names of the system table and its columns, resolved from the object model once so
    /// each SQL builder can splice them in directly.
    /// </summary>
    private string tDataObject;
    private string cID;
    private string cTypeId;
    private string cVersionId;
    private string cPermissions;
    private string cFastLoadData;
    /// <summary>
    /// Column order here fixes reader positions in FetchDataObject: 0 ID, 1 TypeID, 2 VersionID, 3
    /// Permissions, 4 FastLoadData.
    /// </summary>
    private string cAll;
    /// <summary>
    /// Qualified as "table"."column" because it appears in a join condition where the view alias is
    /// also in scope.
    /// </summary>
    private string cFullFtObject;

    /// <summary>
    /// Initializes a new instance of the <see cref="FirebirdPersister"/> class.
    /// </summary>
    /// <param name="session">The session this persister belongs to.</param>
    public FirebirdPersister(Session session): base(session)
    {
      cmd = (FbCommand) Driver.CreateCommand(Connection);
      utils = (FirebirdUtils) Driver.Utils;
      collections = new FirebirdPersisterForCollections(this);

      Type type = Driver.Domain.ObjectModel.Types[typeof(DataObject)];
      tDataObject = "\""+type.RelatedTable.Name+"\"";
      cID = "\""+RelatedColumn(type.Fields["Key"], 0).Name+"\"";
      cTypeId = "\""+RelatedColumn(type.Fields["Key"], 1).Name+"\"";
      cVersionId = "\""+RelatedColumn(type.Fields["VersionID"], 0).Name+"\"";
      cPermissions = "\""+RelatedColumn(type.Fields["Permissions"], 0).Name+"\"";
      cFastLoadData = "\""+RelatedColumn(type.Fields["FastLoadData"], 0).Name+"\"";
      cAll = cID+", "+cTypeId+", "+cVersionId+", "+cPermissions+", "+cFastLoadData;

      // The full-text record type is there only when the domain registers it.
      type = Driver.Domain.ObjectModel.Types[typeof(FtRecord)];
      if (type!=null)
        cFullFtObject = "\""+type.RelatedTable.Name+"\".\""+RelatedColumn(type.Fields["FtObject"], 0).Name+"\"";
    }

    /// <summary>
    /// Gets the column at <paramref name="index"/> among the columns of the field's column sets.
    /// </summary>
    private static Column RelatedColumn(Field field, int index)
    {
      ArrayList columns = new ArrayList();
      foreach (ColumnSetBase columnSet in field.DatabaseRelationDescriptor.ColumnSets)
        foreach (Column column in columnSet)
          columns.Add(column);
      return (Column) columns[index];
    }

    /// <summary>
    /// Gets the tables of the type and of its ancestors, the root table first.
    /// </summary>
    private static Table[] GetTables(Type type)
    {
      ArrayList tables = new ArrayList();
      for (Type t = type; t!=null; t = t.BaseType)
        if (t.RelatedTable!=null && !tables.Contains(t.RelatedTable))
          tables.Insert(0, t.RelatedTable);
      return (Table[]) tables.ToArray(typeof(Table));
    }

    /// <summary>
    /// Gets the <see cref="ColumnValue"/>s of the dictionary grouped by table in the order of
    /// <paramref name="tables"/>.
    /// </summary>
    private static ArrayList GetColumnValues(ColumnValueDictionary columnValues, Table[] tables)
    {
      ArrayList result = new ArrayList();
      foreach (Table table in tables)
        foreach (ColumnValue cv in columnValues)
          if (cv.Column.Table==table)
            result.Add(cv);
      return result;
    }

    /// <inheritdoc/>
    public override void SetCommandTimeout(int commandTimeout)
    {
      collections.SetCommandTimeout(commandTimeout);
      // The shared command is checked before its timeout is set, the same as in the other methods
      // that use it.
      EnsureCommandValid(cmd);
      cmd.CommandTimeout = commandTimeout;
    }

    /// <inheritdoc/>
    public override void SetTransaction(IDbTransaction transaction)
    {
      base.SetTransaction(transaction);
      collections.SetTransaction(transaction);
      EnsureCommandValid(cmd);
      cmd.Transaction = (FbTransaction) transaction;
    }

    /// <summary>
    /// Firebird fixes the level when a transaction starts and refuses "Set transaction" inside
    /// one, so only the level the transaction was begun with is accepted.
    /// </summary>
    public override void ChangeIsolationLevel(IsolationLevel isolationLevel)
    {
      if (lastIsolationLevel!=isolationLevel)
        throw new NotSupportedException("Firebird sets the isolation level when a transaction begins; it can't be changed inside the transaction.");
    }

    public override IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
    {
      lastIsolationLevel = isolationLevel;
      // Snapshot uses Firebird's own options: Concurrency for snapshot reads, and NoWait so that a
      // lock conflict raises an error at once instead of blocking.
      if (isolationLevel==IsolationLevel.Snapshot) {
        FbConnection fbConnection = Connection as FbConnection;
        return fbConnection.BeginTransaction(new FbTransactionOptions { TransactionBehavior = FbTransactionBehavior.NoWait | FbTransactionBehavior.Concurrency });
      }
      else
        return Connection.BeginTransaction(isolationLevel);
    }

    /// <inheritdoc/>
    public override void CreateSavepoint(string name)
    {
      EnsureCommandValid(cmd);
      cmd.Parameters.Clear();
      // The savepoint name is concatenated into the statement text, so it must already be a valid
      // Firebird identifier.
      cmd.CommandText = "Savepoint "+name;
      cmd.ExecuteNonQuery();
    }

    /// <inheritdoc/>
    public override void RollbackToSavepoint(string name)
    {
      EnsureCommandValid(cmd);
      cmd.Parameters.Clear();
      cmd.CommandText = "Rollback to savepoint "+name;
      cmd.ExecuteNonQuery();
    }

    /// <inheritdoc/>
    public override void DisposeSavepoint(string name)
    {
    }

    /// <inheritdoc/>
    public override IDictionary FetchInstanceColumns(Type instanceType, ArrayList columns, Key instanceKey, int expectedVersionID, bool checkVersions)
    {
      View view = instanceType.DatabaseRelationDescriptor.View;
      long id = instanceKey.ID;
      // Builds a quoted, comma-separated column list; for columns A and B it yields "A", "B" once
      // the trailing ", " is removed.
      sbCmd.Length = 0;
      foreach (ViewColumn vc in columns) {
        sbCmd.Append("\""+vc.Name+"\", ");
      }
      if (sbCmd.Length>0)
        sbCmd.Length -= 2;
      string cols = sbCmd.ToString();
      string tViewName = "\""+view.Name+"\"";

      {
        EnsureCommandValid(cmd);
        cmd.Parameters.Clear();
        cmd.Parameters.Add(new FbParameter("@ID", id));
        // With checkVersions, a row whose VersionID differs from the expected one gives no match,
        // so the method returns null exactly as it does for a missing ID.
        if (checkVersions) {
          cmd.CommandText =
            "Select "+cols+
            "\nfrom "+tViewName+
            "\nwhere "+cID+"= ? and "+cVersionId+"= ?";
          cmd.Parameters.Add(new FbParameter("@ExpectedVersionID", expectedVersionID));
        }
        else {
          cmd.CommandText =
            "Select "+cols+
            "\nfrom "+tViewName+
            "\nwhere "+cID+"= ?";
        }
        using (FbDataReader reader = cmd.ExecuteReader()) {
          if (reader.Read()) {
            int fieldCount = reader.FieldCount;
            IDictionary instanceColumns = null;
            // Hashtable is used for wide rows and ListDictionary for narrow ones; both map column
            // name to converted value.
            if (fieldCount > 10)
              instanceColumns = new Hashtable(fieldCount);
            else
              instanceColumns = new ListDictionary();
            for (int i = 0; i < fieldCount; i++) {
              instanceColumns.Add(reader.GetName(i), utils.ConvertFromStorageValue(reader.GetValue(i)));
            }
            reader.Close();
            return instanceColumns;
          }
          else
            return null;
        }
      }
    }

    /// <inheritdoc/>
    public override IDictionary[] FetchInstanceColumns(Type instanceType, ArrayList columns, Key[] instanceKeys, int[] expectedVersionIDs, bool checkVersions)
    {
      View view = instanceType.DatabaseRelationDescriptor.View;
      long[] ids = new long[instanceKeys.Length];
      for (int i = 0; i < ids.Length; i++)
        ids[i] = instanceKeys[i].ID;
      ArrayList instanceColumnsList = new ArrayList();

      // An empty ids array returns an empty list without touching the database.
      if (ids.Length == 0) // Already fetched
        return new IDictionary[0];

      sbCmd.Length = 0;
      sbCmd.Append("Select ");

      foreach (ViewColumn vc in columns) {
        sbCmd.Append("\""+vc.Name+"\", ");
      }
      // Seven is the length of "Select ", so the trailing ", " is trimmed only when at least one
      // column was appended.
      if (sbCmd.Length > 7)
        sbCmd.Length -= 2;
      sbCmd.Append("\nfrom \""+view.Name+"\"\nwhere (");

      {
        // IDs are written as literals into one OR chain; the loop stops at the first zero ID. For
        // ids {5,7,0} with versions, the result is ("ID"=5 and "VersionID"=v0) or ("ID"=7 and
        // "VersionID"=v1).
        for (int i = 0, count = ids.Length; i < count; i++) {
          if (ids[i]==0)
            break;
          if (i>0) {
            sbCmd.Append(") or (");
          }
          sbCmd.Append(cID+"="+ids[i]);
          if (checkVersions)
            sbCmd.Append(" and "+cVersionId+"="+expectedVersionIDs[i]);
        }
        sbCmd.Append(")");

        EnsureCommandValid(cmd);
        cmd.Parameters.Clear();
        cmd.CommandText = sbCmd.ToString();
        using (FbDataReader reader = cmd.ExecuteReader()) {
          // One dictionary per returned row, in the order the server returns them; the text has no
          // ORDER BY, so that order need not follow ids.
          while (reader.Read()) {
            int fieldCount = reader.FieldCount;
            IDictionary instanceColumns = null;
            if (fieldCount > 10)
              instanceColumns = new Hashtable(fieldCount);
            else
              instanceColumns = new ListDictionary();
            for (int i = 0; i < fieldCount; i++) {
              instanceColumns.Add(reader.GetName(i), utils.ConvertFromStorageValue(reader.GetValue(i)));
            }
            instanceColumnsList.Add(instanceColumns);
          }
          reader.Close();
          return (IDictionary[]) instanceColumnsList.ToArray(typeof(IDictionary));
        }
      }
    }

    /// <summary>
    /// Reads the system columns for one ID and returns null both when no row exists and when the
    /// stored ID is zero.
    /// </summary>
    public override DataObjectInstantiationInfo FetchDataObject(Key instanceKey)
    {
      long id = instanceKey.ID;
      EnsureCommandValid(cmd);    
      cmd.Parameters.Clear();

      cmd.CommandText ="Select "+cAll+" from "+tDataObject+" where "+cID+"= ?";
      cmd.Parameters.Add(new FbParameter("@ID", id));
      using (FbDataReader reader = cmd.ExecuteReader()) {
        if (reader.Read()) {
          // A stored ID of zero marks a row already deleted in this session and is treated like a
          // missing row.
          if (0L==reader.GetInt64(0))
            return null; // It is already deleted in this session
          // Positions follow cAll: 1 is TypeID and 2 is VersionID, passed in that order to the
          // constructor.
          return new DataObjectInstantiationInfo(id, reader.GetInt32(1), reader.GetInt32(2), reader[3] as byte[], reader[4] as byte[], Session.TransactionContext);
        }
      }
      return null;
    }

    /// <summary>
    /// Three outcomes: an empty info when the row is missing or deleted, null when the stored
    /// version equals expectedVersionID, and full instantiation info when it differs.
    /// </summary>
    public override DataObjectInstantiationInfo FetchDataObjectIfVersionChanged(Key instanceKey, int expectedVersionID)
    {
      long id = instanceKey.ID;
      EnsureCommandValid(cmd);
      cmd.Parameters.Clear();

      cmd.CommandText ="Select "+cAll+" from "+tDataObject+" where "+cID+"= ?";
      cmd.Parameters.Add(new FbParameter("@ID", id));
      using (FbDataReader reader = cmd.ExecuteReader()) {
        if (reader.Read()) { 
          if (0L==reader.GetInt64(0))
            return new DataObjectInstantiationInfo(); // It is already deleted in this session
          if (expectedVersionID == reader.GetInt32(2))
            return null;
          return new DataObjectInstantiationInfo(id, reader.GetInt32(1), reader.GetInt32(2), reader[3] as byte[], reader[4] as byte[], Session.TransactionContext);
        }
      }
      return new DataObjectInstantiationInfo();
    }

    /// <summary>
    /// Takes the next value of the root table's ID generator (the generator argument is not
    /// read).
    /// </summary>
    public override object GenerateUniqueIdentifier(Generator generator)
    {
      EnsureCommandValid(cmd);
      cmd.Parameters.Clear();
      string generatorName = (Driver.NamingManager as FirebirdNamingManager).GetGeneratorName(tDataObject.Trim('"'), cID.Trim('"'));
      // gen_id with step 1 advances the generator and returns the new value; selecting from
      // rdb$database gives exactly one row.
      cmd.CommandText = string.Format("Select gen_id(\"{0}\", 1) from rdb$database", generatorName);
      long id = Convert.ToInt64(cmd.ExecuteScalar());
      if (id == 0)
        throw new PersisterException("Error on fetching instance ID (identity column).");
      return id;
    }

    /// <summary>
    /// Inserts one row per table of the type under the ID of the key.
    /// </summary>
    public override void InsertInstanceColumns(Key instanceKey, Type instanceType, ColumnValueDictionary values)
    {
      // Delayed savepoints are written first so that they precede the modification in the
      // transaction, as in the other write methods.
      FlushDelayedSavepoints();

      long id = instanceKey.ID;
      Table[] tables = GetTables(instanceType);
      ArrayList columnValues = GetColumnValues(values, tables);
      int tableCount = tables.Length;
      int columnCount = columnValues.Count;

      EnsureCommandValid(cmd);    

      // Columns are consumed in sequence and must be grouped by table in the same order as tables.
      // For tables {T0,T1} and columns A(T0), B(T0), C(T1), T0 takes A and B, the check on C steps
      // c back, and T1 then takes C.
      int t = -1; // t - table's index, c - column's index
      int c = 0;
      while (++t < tableCount)
      {
        // Clears sql collections
        cmd.Parameters.Clear();
        sbCols.Length = 0;
        sbVals.Length = 0;
        Table table = tables[t];
        while (c < columnCount)
        {
          ColumnValue cv = (ColumnValue) columnValues[c++];
          if (cv.Column.Table != table)
          {
            c--;
            break;
          }
          string name = "@P" + c;
          sbCols.Append(", "+'"'+cv.Column.Name+'"');
          sbVals.Append(", ?");
          FbParameter fbParameter = new FbParameter(name, utils.ConvertToStorageValue(cv.Value));
          fbParameter.DbType = utils.GetDbType(cv.Column.SqlType);
          cmd.Parameters.Add(fbParameter);
        }

        // The generated ID is written as a literal first value, followed by one "?" per column in
        // parameter order, e.g. Insert into "T0" ("ID", "A", "B") values (42, ?, ?).
        cmd.CommandText = "Insert into \"" + table.Name + "\" ("+cID+sbCols+") values ("+id+sbVals+")";
        cmd.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Issues one UPDATE per run of consecutive columns from the same table. The row must be
    /// matched exactly once, otherwise InstanceVersionChangedException is thrown.
    /// </summary>
    public override void UpdateInstanceColumns(Type instanceType, ColumnValueDictionary values, Key instanceKey, int expectedVersionID)
    {
      long id = instanceKey.ID;
      ArrayList columnValues = GetColumnValues(values, GetTables(instanceType));
      int columnCount = columnValues.Count;
      if (columnCount > 0)
      {
        FlushDelayedSavepoints();

        int c = 0; // column index
        Table cvTable = (columnValues[0] as ColumnValue).Column.Table;
        EnsureCommandValid(cmd);    
        // The post-decrement pairs with ++c in the inner loop. For columns A,A,B, the first pass
        // sets c to -1 and reads 0 and 1, then stops at 2. The second pass steps back to 1 and
        // reads 2, then stops at 3. The test 3<3 then ends the loop.
        while (c-- < columnCount)
        {
          // Clears sql collections
          sbVals.Length = 0;
          sbCmd.Length = 0;
          cmd.Parameters.Clear();
          ColumnValue cv = null;
          while (++c < columnCount)
          {
            cv = (ColumnValue) columnValues[c];
            if (cv.Column.Table != cvTable)
              break;
            string name = "@P"+c;
            sbVals.Append('"'+cv.Column.Name+"\"= ?, ");
            FbParameter fbParameter = new FbParameter(name, utils.ConvertToStorageValue(cv.Value));
            fbParameter.DbType = utils.GetDbType(cv.Column.SqlType);
            cmd.Parameters.Add(fbParameter);
          }
          // Removes the trailing ", " from the last "col"= ? pair.
          sbVals.Length -=2;

          // Creates the command's body
          sbCmd.Append("Update \"" + cvTable.Name + "\"");
          sbCmd.Append(" set " + sbVals.ToString());
          sbCmd.Append(" where " + cID + "= ?");
          // The ID parameter follows the SET parameters because "?" markers bind by position.
          cmd.Parameters.Add(new FbParameter("@ID", id));
          // Only the root table, whose type has no base type, carries the version check; rows of
          // derived tables are matched by ID alone.
          if (cvTable.RelatedType.BaseType==null) {
            sbCmd.Append(" and " + cVersionId + "= ?");
            cmd.Parameters.Add(new FbParameter("@ExpectedVersionID", expectedVersionID));
          }
          cmd.CommandText = sbCmd.ToString();

          if (cmd.ExecuteNonQuery()!=1)
            throw new InstanceVersionChangedException();
          
          // cv is the column that ended the inner loop, so the next pass updates that column's
          // table.
          cvTable = cv.Column.Table;
        }
      }
    }

    /// <summary>
    /// Compare-and-set on VersionID: the update only matches when the current version equals
    /// expectedVersionID, and any other count of affected rows raises
    /// InstanceVersionChangedException.
    /// </summary>
    public override void UpdateInstanceVersion(Key instanceKey, int expectedVersionID, int newVersionID)
    {
      long id = instanceKey.ID;
      FlushDelayedSavepoints();
      
      // Creates sql command
      EnsureCommandValid(cmd);    
      cmd.Parameters.Clear();
      cmd.CommandText = 
        "Update " + tDataObject + 
        " set " + cVersionId + "= ? where " +cID + "= ? and " + cVersionId + "= ?";
      cmd.Parameters.Add(new FbParameter("@NewVersionID", newVersionID));
      cmd.Parameters.Add(new FbParameter("@ID", id));
      cmd.Parameters.Add(new FbParameter("@ExpectedVersionID", expectedVersionID));

      if (cmd.ExecuteNonQuery()!=1)
        throw new InstanceVersionChangedException();
    }

    public override void DeleteInstance(Type instanceType, Key instanceKey, int expectedVersionID)
    {
      FlushDelayedSavepoints();
      long id = instanceKey.ID;
      Table[] tables = GetTables(instanceType);
      // With foreign keys, which cascade the delete from the root table's row to the other
      // tables, only the root table's row is deleted; otherwise a DELETE is issued for every table.
      bool simpleDelete = (Driver.Domain.Configuration.DatabaseOptions & DomainDatabaseOptions.CreateForeignKeys) != 0;

      EnsureCommandValid(cmd);    
      for (int t = 0, count = tables.Length; t < count; t++) {

        Table table = tables[t];
        if (!simpleDelete || table.RelatedType.BaseType==null) {
          // Clears sql collections
          sbCmd.Length = 0;
          cmd.Parameters.Clear();

          // Creates the command's body
          sbCmd.Append("Delete from \"" + table.Name + "\"");
          sbCmd.Append(" where " + cID + "= ?");
          cmd.Parameters.Add(new FbParameter("@ID", id));
          // The version check applies to the root table only, so a concurrent change is detected
          // once per object.
          if (table.RelatedType.BaseType==null) {
            sbCmd.Append(" and " + cVersionId + "= ?");
            cmd.Parameters.Add(new FbParameter("@ExpectedVersionID", expectedVersionID));
          }

          cmd.CommandText = sbCmd.ToString();
          // Each DELETE must remove exactly one row; zero rows means the object was already
          // removed or its version moved on.
          if (cmd.ExecuteNonQuery()!=1)
            throw new InstanceVersionChangedException();
        }
      }
    }

    public override void LockInstance(Type instanceType, Key instanceKey, int expectedVersionID, LockType lockType)
    {
      long id = instanceKey.ID;
      EnsureCommandValid(cmd);
      cmd.Parameters.Clear();
      // Selects TypeID only to test that the row exists at the expected version; the lock clause
      // is appended to the end of the text. Firebird locks rows of a table only, so the root table is read.
      cmd.CommandText = "Select "+cTypeId+" from "+tDataObject+" where "+cID+"= ? and "+cVersionId+"= ? "+TranslateLockTypeToHints(lockType);
      cmd.Parameters.Add(new FbParameter("@ID", id));
      cmd.Parameters.Add(new FbParameter("@ExpectedVersionID", expectedVersionID));
      // A null scalar means no row matched both ID and version, so a changed or missing object
      // raises the same exception.
      if (cmd.ExecuteScalar()==null) {
        throw new InstanceVersionChangedException();
      }
    }

    /// <summary>
    /// Shared and Exclusive both give "with lock"; any other lock type adds nothing, and the row is
    /// read without a lock.
    /// </summary>
    private string TranslateLockTypeToHints(LockType lockType)
    {
      string hint = "";
      if (lockType == LockType.Shared)
        hint+="with lock";
      else if (lockType == LockType.Exclusive) 
        hint+="with lock";

      return hint;
    }

    // Overridden to add an inner join for Query<ft> when using native FTS.
    public override string BuildQueryCommandText(
      Type instanceType, bool forSubQuery, bool idOnly, string aliasName, QueryOptions options, long top, JoinTranslationResult joins, 
      string sqlCondition, FtsCondition ftsCondition, string sqlRestriction, string sqlOrderBy, ref bool isDistinct, ref FtsResult ftsResult)
    {
      View view = instanceType.DatabaseRelationDescriptor.View;
      string joinSql = joins.JoinClause;
      string tViewName = '"'+view.Name+'"';
      string tAlias = '"'+aliasName+'"';
      // Column order ID, VersionID, TypeID, Permissions, FastLoadData is the one
      // ExecuteAndFetchDataObjects reads by position.
      string sysInfoCols = 
        tAlias+"."+cID+", "+
        tAlias+"."+cVersionId+", "+
        tAlias+"."+cTypeId+", "+
        tAlias+"."+cPermissions+", "+
        tAlias+"."+cFastLoadData;
      string sysInfoColsD = 
        tAlias+"."+cID+", "+
        tAlias+"."+cVersionId; // DISTINCT on TypeId, Permissions and FastLoadData is a nonsense
      string hints = "";

      if (ftsCondition!=null) {
        Type ftType = Session.Domain.Types[typeof(FtRecord).FullName];
        Field ftData = ftType.Fields["FtData"];
        Culture culture = ftsCondition.Culture;
        // Picks the FtData column for the condition's culture, or the first column when no culture
        // is given.
        Column ftDataColumn = RelatedColumn(ftData, culture==null ? 0 : culture.Index);
        // Non-native drivers have already run the search, so their matching IDs become an IN list
        // added to the WHERE condition.
        if (!(Driver.Domain.FtsDriver is NativeFtsDriver)) {
          string reqValuesSql = ftsResult.ConvertToSqlInExpression();
          if (sqlCondition!="")
            sqlCondition += " and ";
          sqlCondition += " ("+tAlias+'.'+cID+" in ("+reqValuesSql+"))";
        }
        else if (ftsCondition.Mode == FtsMode.Like) {
          string sqlLike = utils.QuoteDoubleIdentifier(ftType.RelatedTable.Name, ftDataColumn.Name)+" like "+utils.QuoteString(ftsCondition.Condition);
          // With no culture, every culture column is tested against the pattern, e.g. with three
          // cultures: col0 like p or col1 like p or col2 like p.
          if (culture==null) {
            int count = Session.Domain.Configuration.Cultures.Count;
            for (int i = 1; i < count; i++) {
              sqlLike += " or "+utils.QuoteDoubleIdentifier(ftType.RelatedTable.Name, RelatedColumn(ftData, i).Name)+" like "+utils.QuoteString(ftsCondition.Condition);
            }
          }
          // An inner join keeps only view rows whose ID appears as FtObject in a full-text row
          // that matches the pattern.
          joinSql += 
            " inner join "+utils.QuoteIdentifier(ftType.RelatedTable.Name)+
            " on (("+sqlLike+") and "+
            tAlias+'.'+cID+'='+cFullFtObject+")";
        }
        else
          throw new DatabaseDriverException("This full-text search mode is unsupported by this database driver.");
      }

      bool haveOptionCount = (options & QueryOptions.ReturnCount)!=0;
      bool haveOptionDistinct = (options & QueryOptions.Distinct)!=0;
      bool haveOptionPartialLoad = (options & QueryOptions.PartialLoad)!=0;
      bool noTopWithOrder = sqlOrderBy != "" && !haveOptionCount;
      // DISTINCT goes into SQL only for counts, or for partial loads without an order by. With
      // Distinct alone, isDistinct is false and duplicates are left to the reader.
      isDistinct = haveOptionDistinct && (haveOptionCount || (haveOptionPartialLoad && !noTopWithOrder && hints == ""));
        
      // Top is applied in SQL unless Distinct was requested but not applied in SQL. For Distinct
      // with top 10 and no partial load, no "first 10" is emitted, and ExecuteAndFetchDataObjects
      // stops after 10 distinct IDs.
      bool haveTop = top > 0 && (isDistinct || !haveOptionDistinct);
      string sTop = haveTop ? "first "+top+" " : "";

      string sDistinct = isDistinct ? "distinct " : "";
      string sSelect;
        // Count queries select count of IDs, idOnly selects just the ID, and other queries select
        // the system columns; partial or distinct loads select only ID and VersionID.
        if (haveOptionCount)
          sSelect = "count("+sDistinct+tAlias+"."+cID+")";
        else if (idOnly)
          sSelect = sTop+sDistinct+tAlias+"."+cID;
        else
          sSelect = !isDistinct ?
            sTop+(haveOptionPartialLoad ? sysInfoColsD : sysInfoCols)+hints :
            sTop+"distinct "+sysInfoColsD;

      string sWhere = "";
      if (sqlCondition!="" || sqlRestriction!="") {
        // When only one part is non-empty, concatenating both yields just that part, since the
        // other is the empty string.
        if (sqlCondition!="" && sqlRestriction!="")
          sWhere = " where ("+sqlCondition+") and ("+sqlRestriction+")";
        else
          sWhere = " where ("+sqlCondition+sqlRestriction+")";
      }

      // Order by is dropped for count queries, because it does not change the single count value.
      return "Select "+ sSelect+	" from "+tViewName+" "+tAlias+
        (joinSql!="" ? " "+joinSql : "")+	sWhere+
        (sqlOrderBy!="" && !haveOptionCount ?	" order by "+sqlOrderBy : "");
    }

    internal static string TranslateQueryOptionsToHints(QueryOptions options)
    {
      string hints = "";

      return hints;
    }

    #region IPersister query methods

    public override IDataReader ExecuteReader(IDbCommand command)
    {
      return command.ExecuteReader();
    }

    /// <inheritdoc/>
    public override ArrayList ExecuteAndFetchDataObjects(IDbCommand command, long top)
    {
      return ExecuteAndFetchDataObjects(command, top, false);
    }

    /// <summary>
    /// Turns query rows into identification infos, reusing cached entries, and filters duplicate
    /// IDs in memory when distinct is set.
    /// </summary>
    private ArrayList ExecuteAndFetchDataObjects(IDbCommand command, long top, bool distinct)
    {
      ArrayList objects = new ArrayList();
      int fieldCount = 0;
      TransactionContext transactionContext = Session.TransactionContext;
      // Keys are IDs already returned; a repeated ID is skipped before it can reach the cache or
      // the result list.
      Hashtable distinctFilter = new Hashtable();

      using (IDataReader reader = command.ExecuteReader()) {
        // Top 0 means no limit, so all rows are read.
        if (top==0) {
          while (reader.Read()) {
            if (fieldCount==0) fieldCount = reader.FieldCount;
            // Exact result requested - no limitations on number of rows

            long id = reader.GetInt64(0); // ID
            if (distinct) {
              if (distinctFilter.ContainsKey(id))
                continue;
              distinctFilter.Add(id, null);
            }

            int expectedVersionID = reader.GetInt32(1); // VersionID
            // A cached entry for this ID and version is reused as is; otherwise a new one is built
            // from the row and offered to the cache.
            DataObjectIdentificationInfo identificationInfo = IsObjectCached(Session, new Key(id), expectedVersionID, transactionContext);
            if (identificationInfo==null) {
              // fieldCount < 5 -> ID is just passed from indexed table
              if (fieldCount < 5)
                identificationInfo = new DataObjectValidationInfo(id, expectedVersionID, transactionContext);
              else
                identificationInfo = new DataObjectInstantiationInfo(id, reader.GetInt32(2), 
                  expectedVersionID, reader[3] as byte[], reader[4] as byte[], transactionContext); // TypeID
              TryCacheIdentificationInfo(Session, identificationInfo);
            }
            objects.Add(identificationInfo);
          }
        }
        else {
          long toParse = top;
          // Read is evaluated before the counter, so when the limit is reached one extra row is
          // read and then discarded.
          while (reader.Read() && toParse > 0)
          {
            if (fieldCount==0) fieldCount = reader.FieldCount;
            // No exact result requested - adding some tolerance for DISTINCT query result

            long id = reader.GetInt64(0); // ID
            // Only new IDs count toward top, so duplicates skipped here do not use up the limit.
            if (distinct) {
              if (distinctFilter.ContainsKey(id))
                continue;
              distinctFilter.Add(id, null);
              toParse--;
            }
            else
              toParse--;

            int expectedVersionID = reader.GetInt32(1); // VersionID
            DataObjectIdentificationInfo identificationInfo = IsObjectCached(Session, new Key(id), expectedVersionID, transactionContext);
            if (identificationInfo==null) {
              // fieldCount < 5 -> ID is just passed from indexed table
              if (fieldCount < 5)
                identificationInfo = new DataObjectValidationInfo(id, expectedVersionID, transactionContext);
              else
                identificationInfo = new DataObjectInstantiationInfo(id, reader.GetInt32(2), expectedVersionID, 
                  reader[3] as byte[], reader[4] as byte[], transactionContext); // TypeID
              TryCacheIdentificationInfo(Session, identificationInfo);
            }
            objects.Add(identificationInfo);
          }
          reader.Close();
        }
        return objects;
      }
    }

    public override object ExecuteScalar(IDbCommand command)
    {
      return command.ExecuteScalar();
    }

    public override int ExecuteNonQuery(IDbCommand command)
    {
      return command.ExecuteNonQuery();
    }

    #endregion

    #region Collection methods (handed on to FirebirdPersisterForCollections)

    /// <summary>
    /// Gets the table of the collection field for the culture.
    /// </summary>
    private static Table GetTable(ICollectionField field, Culture culture)
    {
      ExternalField f = (ExternalField) field;
      return f.DatabaseRelationDescriptor.Tables[f.Translatable ? culture : null];
    }

    /// <summary>
    /// Gets the names of the table's columns, except the named ones.
    /// </summary>
    private static ArrayList GetColumnNames(Table table, params string[] except)
    {
      ArrayList result = new ArrayList();
      foreach (Column column in table.Columns)
        if (Array.IndexOf(except, column.Name) < 0)
          result.Add(column.Name);
      return result;
    }

    /// <summary>
    /// Gets the <see cref="ColumnValue"/>s of the dictionary, except the one of <paramref name="except"/>.
    /// </summary>
    private static ArrayList GetColumnValues(ColumnValueDictionary columnValues, Column except)
    {
      ArrayList result = new ArrayList();
      foreach (ColumnValue cv in columnValues)
        if (cv.Column!=except)
          result.Add(cv);
      return result;
    }

    /// <inheritdoc/>
    public override int Count(ICollectionField collectionField, Culture culture, Key ownerKey)
    {
      return collections.Count(GetTable(collectionField, culture), collectionField.GetOwnerIdColumnName(culture), ownerKey.ID);
    }

    /// <summary>
    /// Loads the range; each item is the dictionary of its row (item id first).
    /// </summary>
    public override IDictionary[] LoadRange(ICollectionField field, Culture culture, Key ownerKey, Key itemKey, RangeType rangeType, long length)
    {
      Table table = GetTable(field, culture);
      string itemIdColumn = field.GetItemIdColumnName(culture);
      return (IDictionary[]) collections.LoadRange(table, field.GetOwnerIdColumnName(culture), itemIdColumn,
        ownerKey.ID, itemKey.ID, rangeType, length, GetColumnNames(table, itemIdColumn)).ToArray(typeof(IDictionary));
    }

    /// <inheritdoc/>
    public override IDictionary[] LoadRange(ICollectionField field, Culture culture, Key ownerKey, ColumnValueDictionary searchCriteria)
    {
      Table table = GetTable(field, culture);
      return (IDictionary[]) collections.LoadRange(table, field.GetOwnerIdColumnName(culture), ownerKey.ID,
        GetColumnValues(searchCriteria, (Column) null), GetColumnNames(table)).ToArray(typeof(IDictionary));
    }

    /// <inheritdoc/>
    public override IDictionary[] LoadRange(ICollectionField field, Culture culture, Key[] ownerKeys)
    {
      Table table = GetTable(field, culture);
      string ownerIdColumn = field.GetOwnerIdColumnName(culture);
      string itemIdColumn = field.GetItemIdColumnName(culture);
      long[] ownerIDs = new long[ownerKeys.Length];
      for (int i = 0; i < ownerIDs.Length; i++)
        ownerIDs[i] = ownerKeys[i].ID;
      return (IDictionary[]) collections.LoadRange(table, ownerIdColumn, itemIdColumn, ownerIDs,
        GetColumnNames(table, ownerIdColumn, itemIdColumn)).ToArray(typeof(IDictionary));
    }

    /// <inheritdoc/>
    public override void Clear(ICollectionField field, Culture culture, Key ownerKey)
    {
      collections.Clear(GetTable(field, culture), field.GetOwnerIdColumnName(culture), ownerKey.ID);
    }

    /// <summary>
    /// Adds an item: the item id is taken from the generator when the item id column is
    /// AutoIncrement, otherwise from <paramref name="columnValues"/>.
    /// </summary>
    public override void Add(ICollectionField field, Culture culture, Key ownerKey, ColumnValueDictionary columnValues)
    {
      Table table = GetTable(field, culture);
      string ownerIdColumn = field.GetOwnerIdColumnName(culture);
      Column itemIdColumn = table.Columns[field.GetItemIdColumnName(culture)];
      if (itemIdColumn.AutoIncrement)
        collections.Add(table, ownerIdColumn, itemIdColumn.Name, ownerKey.ID, GetColumnValues(columnValues, itemIdColumn));
      else
        collections.Add(table, ownerIdColumn, itemIdColumn.Name, ownerKey.ID, Convert.ToInt64(columnValues[itemIdColumn]),
          GetColumnValues(columnValues, itemIdColumn));
    }

    /// <inheritdoc/>
    public override void Set(ICollectionField field, Culture culture, Key ownerKey, Key itemKey, ColumnValueDictionary columnValues)
    {
      collections.Set(GetTable(field, culture), field.GetOwnerIdColumnName(culture), field.GetItemIdColumnName(culture),
        ownerKey.ID, itemKey.ID, GetColumnValues(columnValues, (Column) null));
    }

    /// <inheritdoc/>
    public override void Remove(ICollectionField field, Culture culture, Key ownerKey, Key itemKey)
    {
      collections.Remove(GetTable(field, culture), field.GetOwnerIdColumnName(culture), field.GetItemIdColumnName(culture),
        ownerKey.ID, itemKey.ID);
    }

    /// <inheritdoc/>
    public override string BuildQueryCommandText(ICollectionField field, Culture fieldCulture, bool forSubQuery, bool idOnly,
      string aliasName, QueryOptions options, long top, string sqlJoin, string sqlCondition, FtsCondition ftsCondition,
      string sqlRestriction, string sqlOrderBy, ref bool isDistinct)
    {
      Table table = GetTable(field, fieldCulture);
      string ownerIdColumn = field.GetOwnerIdColumnName(fieldCulture);
      string itemIdColumn = field.GetItemIdColumnName(fieldCulture);
      return collections.BuildQueryCommandText(forSubQuery, idOnly, table, aliasName, ownerIdColumn, itemIdColumn, options, top,
        sqlJoin, sqlCondition, ftsCondition, sqlRestriction, sqlOrderBy, GetColumnNames(table, ownerIdColumn, itemIdColumn), ref isDistinct);
    }

    /// <inheritdoc/>
    public override IDictionary[] ExecuteAndFetchItems(IDbCommand command, long top)
    {
      return (IDictionary[]) collections.ExecuteAndFetchItems(command, top).ToArray(typeof(IDictionary));
    }

    #endregion
  }
}

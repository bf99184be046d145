/*
 * Implements the Oracle storage driver for a session by building SQL and PL/SQL text and running
 * it through one reusable OracleCommand created in the constructor. The constructor resolves the
 * quoted column names of the base object table once, and every fetch, insert, update, delete and
 * lock statement is assembled from those names. Multi-statement writes are sent as anonymous
 * Begin/End blocks whose statements raise error -20221 when a row count is not exactly one; the
 * catch blocks turn that error into InstanceVersionChangedException. Queries are wrapped in a
 * block that opens a ref cursor, and the Execute* methods add and then remove the matching output
 * parameter.
 */
#region using

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using Oracle.DataAccess.Client;

using DataObjects.NET;
using DataObjects.NET.Exceptions;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.ObjectModel;
using DataObjects.NET.FullText;

using Type = DataObjects.NET.ObjectModel.Type;

#endregion

namespace DataObjects.NET.Database.Drivers.NativeOracle
{
  ///<summary>
  /// Oracle driver implementation.
  ///</summary>
  public class OraclePersister : Persister
  {
    /// <summary>
    /// Byte-array values longer than this many bytes are left out of the PL/SQL block in
    /// UpdateInstanceColumns and written afterwards by separate plain UPDATE statements.
    /// </summary>
    private const int maxBinarySizeForPlSql = 29000;
    /// <summary>
    /// Hides the base field; this single command is shared by every method here, so each method
    /// clears its Parameters before adding its own.
    /// </summary>
    private new OracleCommand cmd;
    private OracleUtils utils;
    /// <summary>
    /// Reusable text buffers shared across calls; each method sets Length to 0 before use, so they
    /// carry no meaning between calls.
    /// </summary>
    private StringBuilder sbCmd = new StringBuilder(256);
    private StringBuilder sbCols = new StringBuilder(128);
    private StringBuilder sbVals = new StringBuilder(128);
    private string tDataObject;
    /// <summary>
    /// Quoted physical names of the ID, TypeID, VersionID, Permissions and FastLoadData columns,
    /// filled in by the constructor.
    /// </summary>
    private string cID;
    private string cTypeId;
    private string cVersionId;
    private string cPermissions;
    private string cFastLoadData;
    /// <summary>
    /// Select list in the fixed order ID, TypeID, VersionID, Permissions, FastLoadData; the fetch
    /// methods read the results by those positions 0 to 4.
    /// </summary>
    private string cAll;
    /// <summary>
    /// Table-qualified FtObject column of the full-text record table, used as the join key in
    /// Like-mode full-text search.
    /// </summary>
    private string cFullFtObject;
    private static Regex rFTSChars;

    #region Connection Management

    /// <summary>
    /// The timeout is stored by the base class and also copied onto this class's own command, which
    /// the base class would not otherwise update.
    /// </summary>
    public override void SetCommandTimeout(int commandTimeout)
    {
      base.SetCommandTimeout (commandTimeout);
      base.EnsureCommandValid(cmd);
      cmd.CommandTimeout = commandTimeout;
    }

    public override IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
    {
      // Oracle offers only read committed and serializable, so RepeatableRead is raised to
      // Serializable rather than passed through.
      if (isolationLevel == IsolationLevel.RepeatableRead)
        isolationLevel = IsolationLevel.Serializable;
      return base.Connection.BeginTransaction(isolationLevel);
    }

    public override void SetTransaction(IDbTransaction transaction)
    {
      base.SetTransaction (transaction);
    }

    /// <summary>
    /// Changes the level of the current session with an ALTER SESSION statement; levels that
    /// translate to an empty string, such as Unspecified or Snapshot, run nothing.
    /// </summary>
    public override void ChangeIsolationLevel(IsolationLevel isolationLevel)
    {
      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();

      string commandText = TranslateIsolationLevel(isolationLevel);
      if (commandText != string.Empty)
      {
        cmd.CommandText = commandText;
        cmd.ExecuteNonQuery();
      }
    }
    /// <summary>
    /// Maps every level below read committed up to READ COMMITTED, and RepeatableRead up to
    /// SERIALIZABLE, matching the two modes Oracle supports.
    /// </summary>
    private string TranslateIsolationLevel(IsolationLevel isolationLevel)
    {
      switch (isolationLevel)
      {
        case IsolationLevel.Chaos:
        case IsolationLevel.ReadUncommitted:
        case IsolationLevel.ReadCommitted:
          return "ALTER SESSION SET ISOLATION_LEVEL = READ COMMITTED";
        case IsolationLevel.RepeatableRead:
        case IsolationLevel.Serializable:
          return "ALTER SESSION SET ISOLATION_LEVEL = SERIALIZABLE";
        default:
          return string.Empty;
      }
    }

    #endregion

    #region savepoints

    /// <summary>
    /// Sends all savepoints in one anonymous block, so n names cost one round trip; for names A and
    /// B the text is "Begin\n Savepoint A;\n Savepoint B;\nEnd;". An empty array yields an empty
    /// Begin/End block.
    /// </summary>
    public override void CreateSavepoints(string[] names)
    {
      StringBuilder sbCommands = new StringBuilder();
      int count = names.Length;

      sbCommands.Append("Begin");
      for (int i = 0; i < count; i++)
        sbCommands.Append("\n Savepoint " + names[i] + ";");
      sbCommands.Append("\nEnd;");

      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      cmd.CommandText = sbCommands.ToString();
      cmd.ExecuteNonQuery();
    }

    public override void CreateSavepoint(string name)
    {
      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      cmd.CommandText = "Savepoint " + name;
      cmd.ExecuteNonQuery();
    }

    public override void RollbackToSavepoint(string name)
    {
      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      cmd.CommandText = "Rollback to savepoint " + name;
      cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Runs no statement; a savepoint stays in effect until the transaction ends.
    /// </summary>
    public override void DisposeSavepoint(string name)
    {
    }
    #endregion

    #region Fetch

    /// <summary>
    /// Reads the requested view columns of one object and returns them as a name-to-value
    /// dictionary, or null when no row matches.
    /// </summary>
    public override IDictionary FetchInstanceColumns(View view, ArrayList columns, long id, int expectedVersionID, bool checkVersions)
    {
      string cView = "\"" + view.Name + "\"";
      StringBuilder s = new StringBuilder();
      string delimiter = "";
      foreach (ViewColumn vc in columns)
      {
        s.Append(delimiter + "\"" + vc.Name + "\"");
        delimiter = ", ";
      }
      string cColumns = s.ToString();

      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      cmd.Parameters.Add("ID", id);

      // With checkVersions the stored VersionID must also equal expectedVersionID, so a concurrent
      // change shows up as a null result rather than as stale data.
      if (checkVersions)
      {
        cmd.CommandText =
          "Select /*+first_rows(1)*/ " + cColumns + " from " + cView + 
          " where " + cID + "=:ID and " + cVersionId + "=:ExpectedVersionID";
        cmd.Parameters.Add("ExpectedVersionID", expectedVersionID);
      }
      else
      {
        cmd.CommandText =
          "Select /*+first_rows(1)*/" + cColumns + " from " + cView + 
          " where " + cID + "=:ID";
      }

      using (OracleDataReader reader = cmd.ExecuteReader())
      {
        // Zero rows means the object does not exist or, when versions are checked, that its
        // version differs.
        if (!reader.Read()) 
          return null;
        int columnCount = reader.FieldCount;
        IDictionary dict = new HybridDictionary(columnCount);
        for (int i = 0; i < columnCount; i++)
        {
          string name = reader.GetName(i);
          // NUMBER columns are read as OracleDecimal, which keeps precision beyond the range of a
          // .NET decimal, before conversion by column name.
          if (reader.GetFieldType(i) == typeof(decimal))
            dict.Add(name, utils.ConvertFromStorageValue(name, reader.GetOracleDecimal(i)));
          else
            dict.Add(name, utils.ConvertFromStorageValue(name, reader.GetValue(i)));
        }
        return dict;
      }
    }

    /// <summary>
    /// Batch form of the fetch: one query with an OR of per-object conditions, producing one
    /// dictionary per row returned; objects with no matching row are simply absent from the result.
    /// </summary>
    public override ArrayList FetchInstanceColumns(View view, ArrayList columns, long[] ids, int[] expectedVersionIDs, bool checkVersions)
    {
      ArrayList result = new ArrayList();

      // Zero-Length array check
      if (ids.Length == 0)
        return result;

      sbCmd.Length = 0;
      sbCmd.Append("Select /*+first_rows(" + ids.Length + ")*/ ");
      String delimiter = "";
      foreach (ViewColumn column in columns)
      {
        sbCmd.Append(delimiter + "\"" + column.Name + "\"");
        delimiter = ", ";
      }
      sbCmd.Append("\nfrom \"" + view.Name + "\"\nwhere (");
      for (int i = 0, count = ids.Length; i < count; i++)
      {
        // An ID of 0 ends the list, so ids {5, 9, 0, 7} produce the condition ("ID"=5) or ("ID"=9)
        // and 7 is ignored.
        if (ids[i] == 0)
          break;
        if (i > 0) 
          sbCmd.Append(") or (");    // many ids
        // IDs and versions are numeric, so they are written into the text as literals instead of
        // bind parameters; with versions the condition reads "ID"=5 and "VersionID"=3.
        sbCmd.Append(cID + "=" + ids[i]);
        if (checkVersions)
          sbCmd.Append(" and " + cVersionId + "=" + expectedVersionIDs[i]);
      }
      sbCmd.Append(")");
      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      cmd.CommandText = sbCmd.ToString();

      using (OracleDataReader reader = cmd.ExecuteReader())
      {
        // There is no ORDER BY, so rows, and therefore dictionaries, do not necessarily follow the
        // order of ids.
        while (reader.Read())
        {
          // Fill dictionary

          int columnCount = reader.FieldCount;
          IDictionary dict = new HybridDictionary(columnCount);
          for (int i = 0; i < columnCount; i++)
          {
            string name = reader.GetName(i);
            if (reader.GetFieldType(i) == typeof(decimal))
              dict.Add(name, utils.ConvertFromStorageValue(name, reader.GetOracleDecimal(i)));
            else
              dict.Add(name, utils.ConvertFromStorageValue(name, reader.GetValue(i)));
          }

          result.Add(dict);
        }
        reader.Close();
      }
      return result;
    }

    /// <summary>
    /// Loads the five system columns of cAll for one ID and builds instantiation info from them;
    /// returns null when the row is missing.
    /// </summary>
    public override DataObjectInstantiationInfo FetchDataObject(Table table, long id)
    {
      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      cmd.CommandText =
        "Select /*+first_rows(1)*/ " + cAll + " from \"" + table.Name + "\"" + 
        " where " + cID + "=:ID";
      cmd.Parameters.Add("ID", id);

      using (OracleDataReader reader = cmd.ExecuteReader())
      {
        if (!reader.Read())
          return null;
        // Column 0 of cAll is the ID column, so this value and the zero check are both the stored
        // ID; columns 1 and 2 are TypeID and VersionID.
        long storedId = (long)reader.GetDecimal(0);
        if (0 == storedId)
          return null;
        return new DataObjectInstantiationInfo(
          storedId, (int) reader.GetDecimal(1), (int) reader.GetDecimal(2), 
          reader[3] as byte[], 
          reader[4] as byte[], 
          Session.TransactionContext);
      }
    }

    /// <summary>
    /// Three outcomes: an empty info object when the row is gone or its ID column is 0, null when
    /// the stored version still equals expectedVersionID, and full instantiation info otherwise.
    /// </summary>
    public override DataObjectInstantiationInfo FetchDataObjectIfVersionChanged(Table table, long id, int expectedVersionID)
    {
      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      cmd.CommandText =
        "Select /*+first_rows(1)*/ " + cAll + " from \"" + table.Name + "\"" + 
        " where " + cID + "=:ID";
      cmd.Parameters.Add("ID", id);

      using (OracleDataReader reader = cmd.ExecuteReader())
      {
        if (!reader.Read())
          return new DataObjectInstantiationInfo(); // deleted
        if ((long)reader.GetDecimal(0) == 0)
          return new DataObjectInstantiationInfo(); // deleted
        // Column 2 is VersionID in the cAll order, so a matching version means the caller's copy
        // is current.
        if (expectedVersionID == (int)reader.GetDecimal(2))
          return null;
         return new DataObjectInstantiationInfo(
          id, (int)reader.GetDecimal(1), (int)reader.GetDecimal(2), 
          reader[3] as byte[], 
          reader[4] as byte[], 
          Session.TransactionContext);
      }
    }
    #endregion

    #region Insert/Update/Delete/Lock

    /// <summary>
    /// Inserts one object across its tables in a single PL/SQL block: the first table draws the new
    /// ID from a sequence and returns it into :ID, and every later table reuses :ID. columnValues
    /// must be grouped by table in the same order as tables.
    /// </summary>
    public override long InsertInstanceColumns(ArrayList columnValues, Table[] tables)
    {
      FlushDelayedSavepoints();

      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      sbCmd.Length = 0;
      sbCols.Length = 0;
      sbVals.Length = 0;
      long id = 0;
      string delimiter = "";

      OracleParameter parameter;
      parameter = new OracleParameter();
      parameter.ParameterName = "ID";
      parameter.DbType = DbType.Int64;
      parameter.Direction = ParameterDirection.Output;
      cmd.Parameters.Add(parameter);

      // Build command

      sbCmd.Append("Begin ");
      int tableCount = tables.Length;
      int columnCount = columnValues.Count;
      int tableId = 0, columnId = 0;
      // Walks columnValues once, moving to the next table as soon as a value belongs to another
      // table; a table with no values still gets an insert of just its ID.
      do
      {
        Table table = tables[tableId];
        while (columnId < columnCount)
        {
          ColumnValue columnValue = (ColumnValue)columnValues[columnId++];
          if (columnValue.Column.Table != table)
          {
            columnId--;
            break;
          }

          // Create oracle parameter

          OracleParameter p = (OracleParameter) utils.CreateParameter(columnValue);
          // columnId has already been incremented, so the first value becomes P1, the second P2,
          // and so on, giving unique names across all tables in the block.
          p.ParameterName = "P" + columnId;

          // Fill SQL commands

          sbCols.Append(delimiter + "\"" + columnValue.Column.Name + "\"");
          sbVals.Append(delimiter + ":" + p.ParameterName);

          cmd.Parameters.Add(p);

          delimiter = ", ";
        }

        // For tables [A, B] with values a1 and b1 this emits: Insert into "A" ("ID", "a1") values
        // ("SEQ_A".nextval, :P1) returning "ID" into :ID; then Insert into "B" ("ID", "b1") values
        // (:ID, :P2);. With no values the empty delimiter leaves just the ID column.
        if (tableId == 0)
          sbCmd.Append(
            "\nInsert into \"" + table.Name + "\" (" + 
            cID + delimiter + sbCols.ToString() + 
            ")\n values (" + 
            "\"" + base.Driver.NamingManager.ShortenIdentifier("SEQ_" + table.Name) + "\".nextval" + 
            delimiter + sbVals.ToString() + 
            ")" +
            "\n returning " + cID + " into :ID;");
        else
          sbCmd.Append(
            "\nInsert into \"" + table.Name + "\" (" + 
            sbCols.ToString() + 
            ")\n values (" + 
            sbVals.ToString() + ");");

        sbCols.Length = 0;
        sbVals.Length = 0;
        if ((++tableId) >= tableCount)
          break;
        // Every table after the first starts its column and value lists with the ID and the shared
        // :ID output, and the delimiter is already set for the next column.
        sbCols.Append(cID);
        sbVals.Append(":ID");
        delimiter = ", ";
      }
      while (true);

      sbCmd.Append("\nEnd;");
      cmd.CommandText = sbCmd.ToString();
      cmd.ExecuteNonQuery();

      id = Convert.ToInt64(parameter.Value);
      // The output parameter must hold the sequence value after the block runs; 0 means no ID came
      // back.
      if (id == 0)
        throw new PersisterException("Error on fetching instance ID (identity column).");
      return id;
    }


    /// <summary>
    /// Runs in up to two passes. The first pass sends one PL/SQL block updating every table, with
    /// large binary values set aside; the second pass, run only if any were set aside, updates
    /// those with one plain statement per table. Version mismatches become
    /// InstanceVersionChangedException in both passes.
    /// </summary>
    public override void UpdateInstanceColumns(ArrayList columnValues, Table[] tables, long id, int expectedVersionID)
    {
      // second iteration proceed big object's updates and can ignore used parameter in WHERE
      // because we have got it in first iteration
      bool firstIteration = true;  
      ArrayList bigObjectsCol = new ArrayList();
      int newExpectedVersionID = expectedVersionID;
      int columnCount = columnValues.Count;
      if (columnCount == 0)
        return;
      int rowsAffected = 0;

      FlushDelayedSavepoints();

      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      // :ID is bound once for the whole first-pass block; the second pass clears and rebinds it
      // for each statement.
      cmd.Parameters.Add(new OracleParameter("ID", id));
      sbCmd.Length = 0;
      sbVals.Length = 0;
      string delimiter = "";

      for (int iteration = 0; iteration < 2; iteration++)
      {
        // Build command
        if (firstIteration)
          sbCmd.Append("Begin ");
        int columnId=0;

        Table table = (columnValues[0] as ColumnValue).Column.Table;
        do
        {
          if (!firstIteration)
          {
            cmd.Parameters.Clear();
            cmd.Parameters.Add(new OracleParameter("ID", id));
            sbCmd.Length = 0;
            sbVals.Length = 0;
          }

          ColumnValue columnValue = null;
          while (columnId < columnCount)
          {
            columnValue = (ColumnValue)columnValues[columnId++];
            if (columnValue.Column.Table != table)
            {
              columnId--;
              break;
            }

            if (firstIteration)
            {
              int valueSize = 0;
              byte[] cell = columnValue.Value as byte[];
              if (cell != null)
                valueSize = cell.Length;
              // A byte array longer than maxBinarySizeForPlSql is deferred to the second pass; if
              // it is the last value the loop ends so the pending statement is still emitted.
              if (valueSize > maxBinarySizeForPlSql)
              {
                bigObjectsCol.Add(columnValue);
                if (columnId < columnCount) // not last column
                  continue;
                else
                  break;
              }
              else
              {
                // Records the new VersionID written in this pass, because after the first block
                // commits that value the second-pass statements must expect it instead of the old
                // version.
                if (columnValue.Column.Name == "VersionID")
                  newExpectedVersionID = (int) columnValue.Value;
              }
            }

            // Create oracle parameter

            OracleParameter p = (OracleParameter) utils.CreateParameter(columnValue);
            // As in InsertInstanceColumns, names start at P1; in the second pass parameters are
            // cleared per table, so names never clash.
            p.ParameterName = "P" + columnId;

            // Fill SQL commands

            sbVals.Append(delimiter + "\"" + columnValue.Column.Name + "\"=:" + p.ParameterName);

            cmd.Parameters.Add(p);

            delimiter = ", ";
          }

          if (sbVals.Length > 0)
          {
            // Only the root table (its type has no base type) carries the version check; derived
            // tables are matched by ID alone.
            if (table.RelatedType.BaseType == null)
            {
              sbCmd.Append(
                "\nUpdate \"" + table.Name + "\"" +
                "\n set " + sbVals.ToString() + 
                "\n where " + cID + "=:ID and " + cVersionId + "=:ExpectedVersionID");

              // Inside the block a row count other than 1 raises -20221, which aborts the
              // remaining statements and is mapped to a version-conflict exception below.
              if (firstIteration)
                sbCmd.Append(";\nIf SQL%ROWCOUNT <> 1 then\n raise_application_error(-20221, 'DataObjects.NET error.');\nEnd if;");

              // The first pass checks the caller's expected version; the second checks the version
              // the first pass already wrote, e.g. expected 4 then new 5.
              cmd.Parameters.Add(new OracleParameter("ExpectedVersionID", firstIteration ? expectedVersionID : newExpectedVersionID));
            }
            else
            {
              sbCmd.Append(
                "\nUpdate \"" + table.Name + "\"" +
                "\n set " + sbVals.ToString() + 
                "\n where " + cID + "=:ID");
              if (firstIteration)
                sbCmd.Append(";\nIf SQL%ROWCOUNT <> 1 then\n raise_application_error(-20221, 'DataObjects.NET error.');\nEnd if;");
            }
          }

          // Second-pass statements are plain SQL without Begin/End, so the row count is checked in
          // C# and anything but 1 counts as a version change.
          if (!firstIteration)
          {
            // Execute command

            try
            {
              cmd.CommandText = sbCmd.ToString();
              rowsAffected = cmd.ExecuteNonQuery();
            }
            catch(OracleException ex)
            {
              // ORA-20221 is the error raised by the block above; any other Oracle error
              // propagates unchanged.
              if (ex.Number==20221)
                throw new InstanceVersionChangedException();
              else
                throw;
            }
            if (rowsAffected!=1)
              throw new InstanceVersionChangedException();
          }
          sbVals.Length = 0;
          delimiter = "";
          // Moves the grouping to the table of the value that ended the inner loop, which is the
          // first value of the next table.
          table = columnValue.Column.Table;
        }
        while (columnId < columnCount);

        // The first-pass block is sent once, after statements for all tables have been appended.
        if (firstIteration)
        {
          sbCmd.Append("\nEnd;");
          // Execute command

          try
          {
            cmd.CommandText = sbCmd.ToString();
            rowsAffected = cmd.ExecuteNonQuery();
          }
          catch(OracleException ex)
          {
            if (ex.Number==20221)
              throw new InstanceVersionChangedException();
            else
              throw;
          }
        }

        firstIteration = false;

        // check for more big objects to update them
        if (bigObjectsCol.Count == 0)
          return;
        // The deferred large values become the input of the second pass, grouped by table as
        // before.
        columnValues = bigObjectsCol;
        columnCount = bigObjectsCol.Count;
      }
    }

    /// <summary>
    /// Bumps VersionID of one row only if it still holds expectedVersionID; an update count other
    /// than 1 means the row was changed or removed concurrently.
    /// </summary>
    public override void UpdateInstanceVersion(Table table, long id, int expectedVersionID, int newVersionID)
    {
      FlushDelayedSavepoints();

      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      cmd.CommandText =
        "Update \"" + table.Name + "\" set " + cVersionId + "=:NewVersionID" + 
        " where " + cID + "=:ID and " + cVersionId + "=:ExpectedVersionID";
      cmd.Parameters.Add(new OracleParameter("ID", id));
      cmd.Parameters.Add(new OracleParameter("NewVersionID", newVersionID));
      cmd.Parameters.Add(new OracleParameter("ExpectedVersionID", expectedVersionID));
      if (1 != cmd.ExecuteNonQuery())
        throw new InstanceVersionChangedException();
    }

    /// <summary>
    /// Deletes one object's rows from each table in one PL/SQL block, checking the version on the
    /// root table and raising -20221 whenever a delete affects a row count other than 1.
    /// </summary>
    public override void DeleteDataObject(Table[] tables, long id, int expectedVersionID)
    {
      FlushDelayedSavepoints();

      sbCmd.Length = 0;
      base.EnsureCommandValid (cmd);

      // When the domain creates foreign keys, the block stops after the root table's delete, so
      // tables listed after it get no delete statement of their own.
      bool single = (Driver.Domain.DatabaseOptions & DomainDatabaseOptions.CreateForeignKeys) != 0;

      cmd.Parameters.Clear();
      cmd.Parameters.Add(new OracleParameter("ID", id));
      sbCmd.Append("Begin ");
      int tableCount = tables.Length;
      for (int j = 0; j < tableCount; j++)
      {
        Table table = tables[j];
        if (table.RelatedType.BaseType == null)
        {
          sbCmd.Append(
            "\nDelete from \"" + table.Name + "\"\n where " + cID + "=:ID and " + 
            cVersionId + "=:ExpectedVersionID;\nIf SQL%ROWCOUNT <> 1 then" +
            "\n raise_application_error(-20221, 'DataObjects.NET error.');\nEnd if;");
          cmd.Parameters.Add(new OracleParameter("ExpectedVersionID", expectedVersionID));
          if (single)
            break;
        }
        else
          sbCmd.Append(
            "\nDelete from \"" + table.Name + "\"" +
            "\n where " + cID + "=:ID;\nIf SQL%ROWCOUNT <> 1 then" +
            "\n raise_application_error(-20221, 'DataObjects.NET error.');\nEnd if;");
      }
        
      sbCmd.Append("\nEnd;");
      try
      {
        cmd.CommandText = sbCmd.ToString();
        cmd.ExecuteNonQuery();
      }
      catch(OracleException ex)
      {
        if (ex.Number == 20221)
          throw new InstanceVersionChangedException();
        else
          throw;
      }
    }

    /// <summary>
    /// Reads TypeID of the object with the version check plus an optional FOR UPDATE, so the row is
    /// locked only if it still has the expected version; no row means a version conflict.
    /// </summary>
    public override void LockDataObject(View view, long id, int expectedVersionID, LockType lockType)
    {
      base.EnsureCommandValid (cmd);
      cmd.Parameters.Clear();
      cmd.CommandText =
        "Select /*+first_rows(1)*/ " + cTypeId + " from \"" + view.Name + "\"" + 
        " where " + cID + "=:ID and " + cVersionId + "=:ExpectedVersionID" +
        TranslateLockTypeToHints(lockType);
      cmd.Parameters.Add("ID", id);
      cmd.Parameters.Add("ExpectedVersionID", expectedVersionID);
      if (cmd.ExecuteScalar() == null)
        throw new InstanceVersionChangedException();
    }

    /// <summary>
    /// Exclusive and Upgradeble both become FOR UPDATE; any other lock type adds nothing, leaving
    /// only the version check.
    /// </summary>
    private string TranslateLockTypeToHints(LockType lockType)
    {
      string result = "";
      if (lockType == LockType.Exclusive)
        result += " for update";
      else if (lockType == LockType.Upgradeble)
        result += " for update";
      return result;
    }

    #endregion

    #region Query execution using DbDataReader

    // See also TranslateQueryOptionsToHints member of this class.

    public override string BuildQueryCommandText(bool forSubQuery, 
      bool idOnly, View view, string aliasName, QueryOptions options, 
      long top, JoinTranslationResult joins, string sqlCondition, 
      FtsCondition ftsCondition, string sqlRestriction, string sqlOrderBy, 
      ref bool isDistinct, ref FtsResult ftsResult)
    {
      // Assembles the SELECT for a query: optional full-text condition or join, count, ID-only or
      // system-column list, WHERE, ORDER BY and a ROWNUM limit, then, unless it is a subquery,
      // wraps it in a block that opens :refcursor after an optional LOCK TABLE.
      string sqlJoins = joins.JoinClause;

      if (rFTSChars == null)
        rFTSChars = new Regex("[(){}[]\"',;]");

      string qView = "\"" + view.Name + "\"";
      string qAlias = "\"" + aliasName + "\"";
      // Full select list in the order ID, VersionID, TypeID, Permissions, FastLoadData, unlike
      // cAll; ExecuteAndFetchDataObjects reads columns 1 and 2 in this order.
      string cSystemColumns = qAlias + "." + cID + ",  " + qAlias + "." + cVersionId + ",  " + qAlias + "." + cTypeId + ",  " + qAlias + "." + cPermissions + ",  " + qAlias + "." + cFastLoadData;
      string cIdVersionId = qAlias + "." + cID + ",  " + qAlias + "." + cVersionId;
      string hints = "";
      if (ftsCondition != null)
      {
        Type tFtRecord = Session.Domain.Types[typeof(FtRecord).FullName];
        Field fFtData = tFtRecord.Fields["FtData"];
        Culture culture = ftsCondition.Culture;
        Column column = fFtData.RelatedColumns[culture==null ? 0 : culture.Index];
        // With a full-text driver other than the native one, the precomputed ftsResult becomes an
        // IN subquery added to the condition, joined by AND when a condition already exists.
        if ( !(Driver.Domain.FtsDriver is DataObjects.NET.FullText.Drivers.Native.NativeFtsDriver)) // Sql FTS used
        {
          string ftsSql = ftsResult.ConvertToSqlInExpression();
          sqlCondition += (sqlCondition==string.Empty ? "" : " AND ") + 
            " (" + qAlias + "." + cID + " IN (" + ftsSql + "))";
        }
        else if (ftsCondition.Mode == FtsMode.Like)
        {
          string condition = 
            utils.QuoteDoubleIdentifier(tFtRecord.RelatedTable.Name, column.Name) +
            " like " + utils.QuoteString(ftsCondition.Condition);
          // Without a culture, column 0 was taken above and the like test is ORed over the
          // full-text columns of every other culture, indexes 1 to count-1.
          if (culture == null)
            for (int i = 1, count = Session.Domain.Cultures.Count; i < count; i++) 
              condition += " or " + 
                utils.QuoteDoubleIdentifier(tFtRecord.RelatedTable.Name, fFtData.RelatedColumns[i].Name) +
                " like " + utils.QuoteString(ftsCondition.Condition);
          // The inner join keeps only objects whose ID equals FtObject of a full-text record
          // matching the pattern.
          sqlJoins += " inner join " + utils.QuoteIdentifier(tFtRecord.RelatedTable.Name) + 
            " on (("+condition+") and " + qAlias + "." + cID + "=" + cFullFtObject + ")";
        }
        else
          throw new DataObjects.NET.Exceptions.DatabaseDriverException("This full-text search mode is unsupported by this database driver.");
      }
      bool distinctOption = ((options & QueryOptions.Distinct) != 0);
      bool countOnly = ((options & QueryOptions.Count) != 0);
      bool loadOnDemand = ((options & QueryOptions.LoadOnDemand) != 0);
      bool useClientSideOrderBy = !countOnly && (sqlOrderBy != string.Empty);

      // SQL DISTINCT is used for counts (as count(distinct id)) and otherwise only for
      // LoadOnDemand with no ORDER BY, where just ID and VersionID are selected.
      isDistinct = distinctOption &&
        (countOnly ? true : (loadOnDemand && !useClientSideOrderBy && hints == string.Empty));
        
      // If Distinct was asked for but SQL DISTINCT is not used, no limit goes into the SQL,
      // because a limit on rows with duplicates could return too few; ExecuteAndFetchDataObjects
      // can then remove duplicates and count to top on the client.
      bool useLimit = ( top > 0 ) && (isDistinct || ! distinctOption);

      string cCoreSelect = 
        ( isDistinct ? "distinct " : string.Empty );

      // Construct columns and SELECT
      string columns;
      // Counts select count of IDs, idOnly selects just the ID, LoadOnDemand selects ID and
      // VersionID, and all other queries select the full system column list.
      if (countOnly)
        columns = "count(" + cCoreSelect + qAlias + "." + cID + ")";
      else if (idOnly)
        columns = (cCoreSelect + qAlias + "." + cID);
      else
        columns = 
          ( isDistinct
            ? "distinct " + cIdVersionId
            : ( loadOnDemand
                ?  cIdVersionId
                : cSystemColumns
              ) + hints
          );

      string sql = "Select " +
        ( ! (countOnly || (options & QueryOptions.FastFirst) != 0) && sqlOrderBy.Length==0 
        ? ( (useLimit && top>0) ? "/*+first_rows(" + top + ")*/" : "" ) 
        : "/*+first_rows*/" ) + " " + columns + " from " + qView + " " + qAlias;
      if (sqlJoins != String.Empty) 
        sql = sql + "\n  " + sqlJoins;
      if (sqlCondition != String.Empty)
      {
        if (sqlRestriction != string.Empty)
          sql = sql + " where (" + sqlCondition + ") and (" + sqlRestriction + ")";
        else
          sql = sql + " where (" + sqlCondition + ")";
      }
      else if (sqlRestriction != string.Empty)
        sql = sql + " where (" + sqlRestriction + ")";

      if (hints != string.Empty)
      {
        if (sqlCondition != string.Empty || sqlRestriction != string.Empty)
          sql = sql + " and " + hints;
        else
          sql = sql + " where " + hints;
      }
      if ((sqlOrderBy != string.Empty) && ((options & QueryOptions.Count) == 0))
        sql = sql + " order by " + sqlOrderBy;
      // Oracle assigns ROWNUM before ORDER BY, so without ordering the limit joins the WHERE
      // clause, but with ordering the query is wrapped in an outer Select * whose ROWNUM filter
      // applies after sorting.
      if (useLimit && top > 0)
      {
        if (sqlOrderBy == String.Empty)
        {
          if (sqlCondition != string.Empty || sqlRestriction != string.Empty || hints != string.Empty)
            sql += " and ROWNUM<=" + top;
          else
            sql += " where ROWNUM<=" + top;
        }
        else
          sql = "Select * from (" + sql + ") where ROWNUM<=" + top;
      }
      // Top-level queries run as a block that first runs any LOCK TABLE from the options and then
      // opens :refcursor; subqueries return bare SQL for embedding.
      if (!forSubQuery)
        return "\nBegin " + TranslateQueryOptionsToHints(options, qView) + 
          "\n Open :refcursor for " + sql + ";\nEnd;";
      return sql;
    }

    /// <summary>
    /// Options are tested in a fixed order and each later match replaces the statement, so
    /// precedence runs LockForAudit, LockExclusive, LockUpgradable, NoLock (clears),
    /// LockSerializable. LockSerializable with LockNoWait gives "Lock table &lt;view&gt; in share
    /// row exclusive mode nowait;".
    /// </summary>
    internal static string TranslateQueryOptionsToHints(QueryOptions options, string viewName)
    {
      string exp = "";
      string suffix = "";
      if ((options & QueryOptions.LockNoWait) != 0)
        suffix = " nowait";
      if ((options & QueryOptions.FastFirst) != 0)
        exp = "";
      if ((options & QueryOptions.LockSerializable) != 0)
        exp = "Lock table " + viewName + " in share row exclusive mode";
      if ((options & QueryOptions.NoLock) != 0)
        exp = "";
      if ((options & QueryOptions.LockUpgradable) != 0)
        exp = "Lock table " + viewName + " in share mode";
      if ((options & QueryOptions.LockExclusive) != 0)
        exp = "Lock table " + viewName + " in exclusive mode";
      if ((options & QueryOptions.LockForAudit) != 0)
        exp = "Lock table " + viewName + " in row exclusive mode";
      // LockNoWait alone produces nothing, since the suffix is appended only when a statement was
      // chosen.
      return exp.Length > 0 ? "\n " + exp + suffix + ";" : "";
    }

    /// <summary>
    /// Binds the :refcursor output that BuildQueryCommandText's block opens, and removes it in
    /// finally so the same command can be run again without a duplicate parameter.
    /// </summary>
    public override IDataReader ExecuteReader(IDbCommand command)
    {
        OracleParameter p = new OracleParameter();
        p.ParameterName = "refcursor";
        p.OracleDbType = OracleDbType.RefCursor;
        p.Direction = ParameterDirection.Output;
        command.Parameters.Add(p);
        try
        {
          return command.ExecuteReader();
        }
        finally
        {
          command.Parameters.Remove(p);
        }
    }

    /// <summary>
    /// Runs a query block and turns each row into identification info, reusing cached entries and
    /// offering new ones to the cache. distinct skips IDs already seen, and top greater than 0
    /// stops after that many accepted rows.
    /// </summary>
    public override ArrayList ExecuteAndFetchDataObjects(IDbCommand command, long top, bool distinct)
    {
      ArrayList result = new ArrayList();
      int fieldCount = 0;
      TransactionContext tc = Session.TransactionContext;
      Hashtable seenIds = new Hashtable();

      OracleParameter p = new OracleParameter();
      p.ParameterName = "refcursor";
      p.OracleDbType = OracleDbType.RefCursor;
      p.Direction = ParameterDirection.Output;
      command.Parameters.Add(p);
      try
      {
      using (IDataReader reader = command.ExecuteReader())
      {
        // result.TypeID, result.VersionID, info.PersistentFieldValues, info.UntypedFieldValues
        if (top == 0)
        {
          while (reader.Read())
          {
            // The column count is read once; a count below 5 means a LoadOnDemand list of ID and
            // VersionID, 5 means the full system column list.
            if (fieldCount == 0)
              fieldCount = reader.FieldCount;
            // Check distinct first
            if ((reader.GetFieldType(0) == typeof(Decimal)))
            {
              long id = (long)reader.GetDecimal(0);
              // The hashtable holds every ID already returned, so a repeated ID is skipped before
              // any info is built for it.
              if (distinct)
              {
                if (seenIds.ContainsKey(id))
                  continue;
                seenIds.Add(id, null);
              }

              // In the select lists built above column 1 holds VersionID.
              int versionId = (int)reader.GetDecimal(1);
              DataObjectIdentificationInfo info = IsObjectCached(Session, id, versionId, tc);
              if (info == null)
              {
                // With only ID and VersionID available, validation info is built; with all five
                // columns, full instantiation info is built from TypeID, version, Permissions and
                // FastLoadData.
                if (fieldCount < 5)
                {
                  info = new DataObjectValidationInfo(id, versionId, tc);
                }
                else
                {
                  info = new DataObjectInstantiationInfo(id, (int)reader.GetDecimal(2), versionId, reader[3] as byte[], reader[4] as byte[], tc);
                }
                TryCacheIdentificationInfo(Session, info);
              }
              result.Add(info);
            }
            else // XE edition returns doubles
            {
              long id = (long)reader.GetDouble(0);
              if (distinct)
              {
                if (seenIds.ContainsKey(id))
                  continue;
                seenIds.Add(id, null);
              }

              int versionId = (int)reader.GetDouble(1);
              DataObjectIdentificationInfo info = IsObjectCached(Session, id, versionId, tc);
              if (info == null)
              {
                if (fieldCount < 5)
                {
                  info = new DataObjectValidationInfo(id, versionId, tc);
                }
                else
                {
                  info = new DataObjectInstantiationInfo(id, (int)reader.GetDouble(2), versionId, reader[3] as byte[], reader[4] as byte[], tc);
                }
                TryCacheIdentificationInfo(Session, info);
              }
              result.Add(info);
            }
          }
        }
        else
        {
          // Remaining quota; for top 3 with distinct, IDs 7, 7, 8, 9 yield 7, 8 and 9, because
          // skipped duplicates do not consume the quota.
          long count = top;
          while (reader.Read() && count > 0)
          {
            if (fieldCount == 0)
              fieldCount = reader.FieldCount;
            // Check distinct first
            if ((reader.GetFieldType(0) == typeof(Decimal)))
            {
              long id = (long)reader.GetDecimal(0);
              if (distinct)
              {
                if (seenIds.ContainsKey(id))
                  continue;
                seenIds.Add(id, null);
                count--;
              }
              else
                count--;

              int versionId = (int)reader.GetDecimal(1);
              DataObjectIdentificationInfo info = IsObjectCached(Session, id, versionId, tc);
              if (info == null)
              {
                if (fieldCount < 5)
                {
                  info = new DataObjectValidationInfo(id, versionId, tc);
                }
                else
                {
                  info = new DataObjectInstantiationInfo(id, (int)reader.GetDecimal(2), versionId, reader[3] as byte[], reader[4] as byte[], tc);
                }
                TryCacheIdentificationInfo(Session, info);
              }
              result.Add(info);
            }
            else // XE edition returns doubles
            {
              long id = (long)reader.GetDouble(0);
              if (distinct)
              {
                if (seenIds.ContainsKey(id))
                  continue;
                seenIds.Add(id, null);
                count--;
              }
              else
                count--;

              int versionId = (int)reader.GetDouble(1);
              DataObjectIdentificationInfo info = IsObjectCached(Session, id, versionId, tc);
              if (info == null)
              {
                if (fieldCount < 5)
                {
                  info = new DataObjectValidationInfo(id, versionId, tc);
                }
                else
                {
                  info = new DataObjectInstantiationInfo(id, (int)reader.GetDouble(2), versionId, reader[3] as byte[], reader[4] as byte[], tc);
                }
                TryCacheIdentificationInfo(Session, info);
              }
              result.Add(info);
            }
          }
        }
        reader.Close();
      }
      return result;
      }
      finally
      {
        command.Parameters.Remove(p);
      }
    }

    /// <summary>
    /// Same ref-cursor binding and cleanup as ExecuteReader, returning the first column of the
    /// first row.
    /// </summary>
    public override object ExecuteScalar(IDbCommand command)
    {
        OracleParameter p = new OracleParameter();
        p.ParameterName = "refcursor";
        p.OracleDbType = OracleDbType.RefCursor;
        p.Direction = ParameterDirection.Output;
        command.Parameters.Add(p);
        try
        {
          return command.ExecuteScalar();
        }
        finally
        {
          command.Parameters.Remove(p);
        }
    }

    /// <summary>
    /// Unlike the reader and scalar paths, no ref-cursor parameter is bound, so the command text
    /// must not expect one.
    /// </summary>
    public override void ExecuteNonQuery(IDbCommand command)
    {
      command.ExecuteNonQuery();
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Creates this persister's own command on the session connection, installs the Oracle
    /// collection persister, and builds the quoted column names that every statement method relies
    /// on.
    /// </summary>
    public OraclePersister(Session session) : base(session)
    {
      cmd = (OracleCommand) base.Driver.CreateCommand(base.Connection);
      utils = (OracleUtils) base.Driver.Utils;

      base.SetPersisterForCollections (new OraclePersisterForCollections(this));

      // Build common strings

      Type t = base.Driver.Domain.ObjectModel.Types[typeof(DataObject)];
      tDataObject = "\"" + t.RelatedTable.Name + "\"";
      cID = "\"" + t.Fields["ID"].RelatedColumns[0].Name + "\"";
      cTypeId = "\"" + t.Fields["TypeID"].RelatedColumns[0].Name + "\"";
      cVersionId = "\"" + t.Fields["VersionID"].RelatedColumns[0].Name + "\"";
      cPermissions = "\"" + t.Fields["Permissions"].RelatedColumns[0].Name + "\"";
      cFastLoadData = "\"" + t.Fields["FastLoadData"].RelatedColumns[0].Name + "\"";
      // This order fixes the reader positions used by FetchDataObject and
      // FetchDataObjectIfVersionChanged: 0 ID, 1 TypeID, 2 VersionID, 3 Permissions, 4
      // FastLoadData.
      cAll = cID + ", " + cTypeId + ", " + cVersionId + ", " + cPermissions + ", " + cFastLoadData;
      t = base.Driver.Domain.ObjectModel.Types[typeof(FtRecord)];
      // Qualified as "table"."column" so it stays unambiguous inside the full-text join built in
      // BuildQueryCommandText.
      cFullFtObject = "\"" + t.RelatedTable.Name + "\".\"" + t.Fields["FtObject"].RelatedColumns[0].Name + "\"";
    }

    #endregion
  }
}

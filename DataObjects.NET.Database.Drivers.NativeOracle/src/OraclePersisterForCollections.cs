/*
 * Reads and writes collection rows in Oracle tables keyed by an owner ID and an item ID. Every
 * method shares one OracleCommand and one StringBuilder, clearing and rebuilding them on each
 * call, so calls on one instance must run one at a time. Read methods build a SELECT and pass the
 * command to ExecuteAndFetchItems, which returns each row either as a bare value or as a
 * dictionary keyed by column name, and can drop repeated owner/item pairs. Write methods first
 * flush delayed savepoints, then run a statement or a PL/SQL block that raises error -20221 unless
 * exactly one row was affected; that error is turned into a PersisterException. A command whose
 * text starts with "Begin" is a block that opens a ref cursor, and the execute helpers attach a
 * temporary output cursor parameter for it and remove it afterwards.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using DataObjects.NET;
using DataObjects.NET.ObjectModel;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.FullText;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.Database.Drivers.NativeOracle
{
  public class OraclePersisterForCollections : PersisterForCollections
  {
    /// <summary>
    /// Created once in the constructor and reused by every method; each method clears its
    /// parameters and replaces its text before running it.
    /// </summary>
    OracleCommand cmd;
    /// <summary>
    /// Driver utilities that turn ColumnValue entries into Oracle parameters and convert fetched
    /// storage values back.
    /// </summary>
    OracleUtils utils;
    /// <summary>
    /// Name of the DataObject ID field, read in the constructor; ExecuteAndFetchItems starts from
    /// it as the owner column of the de-duplication key.
    /// </summary>
    readonly string cID;
    /// <summary>
    /// Name of the DataObject TypeID field; ExecuteAndFetchItems starts from it as the item column
    /// of the de-duplication key.
    /// </summary>
    readonly string cTypeId;

    /// <summary>
    /// Shared SQL text buffer; every builder sets Length to 0 first, so text from an earlier call
    /// never carries into the next.
    /// </summary>
    StringBuilder sbCmd = new StringBuilder(256);

    public override void SetCommandTimeout(int commandTimeout)
    {
      // The timeout is set on the shared command, so it holds for every later statement this
      // object runs.
      base.EnsureCommandValid(cmd);
      cmd.CommandTimeout = commandTimeout;
    }

    public override void SetTransaction(System.Data.IDbTransaction transaction)
    {
    }

    /// <summary>
    /// Table and column names are spliced in with double quotes, so Oracle matches them
    /// case-sensitively; only the owner ID is bound, as :ID.
    /// </summary>
    public override int Count(ISchemaNode table, string ownerIdColumn, long ownerId)
    {
      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();
      cmd.CommandText = "Select count(*) from " + table.FullQuotedName + " where \"" + ownerIdColumn + "\"=:ID";
      cmd.Parameters.Add(new OracleParameter("ID", ownerId));

      // count(*) comes back as an Oracle numeric value, which Convert.ToInt32 narrows to int.
      return Convert.ToInt32(cmd.ExecuteScalar());
    }

    public override long Min(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId)
    {
      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();
      cmd.CommandText = "Select min(\"" + itemIdColumn + "\") from " + table.FullQuotedName + " where \"" + ownerIdColumn + "\"=:ID";
      cmd.Parameters.Add(new OracleParameter("ID", ownerId));

      object res = cmd.ExecuteScalar();

      // min over no rows gives NULL, so an owner with no items returns -1 instead of failing in
      // Convert.ToInt64.
      if (res is DBNull)
        return -1;

      return Convert.ToInt64(res);
    }

    public override long Max(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId)
    {
      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();
      cmd.CommandText = "Select max(\"" + itemIdColumn + "\") from " + table.FullQuotedName + " where \"" + ownerIdColumn + "\"=:ID";
      cmd.Parameters.Add(new OracleParameter("ID", ownerId));

      object res = cmd.ExecuteScalar();

      // Same empty-owner rule as Min: no matching rows gives -1.
      if (res is DBNull)
        return -1;

      return Convert.ToInt64(res);
    }

    public override ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, RangeType rangeType, long length)
    {
      // Passes null columns, so only the item ID column is selected.
      return this.LoadRange(
        table,
        ownerIdColumn,
        itemIdColumn,
        ownerId,
        itemId,
        rangeType,
        length,
        null);
    }

    /// <summary>
    /// Selects one owner's items compared against itemId according to rangeType; length is passed
    /// on as the top value for ExecuteAndFetchItems.
    /// </summary>
    public override ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, RangeType rangeType, long length, ArrayList columns)
    {
      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();

      sbCmd.Length = 0;

      sbCmd.Append("Select ");
      sbCmd.Append("\"" + itemIdColumn + "\"");

      // With extra columns each row has more than one field, so ExecuteAndFetchItems returns
      // dictionaries instead of bare item IDs.
      if (columns != null && columns.Count > 0)
        foreach (string columnName in columns)
          sbCmd.Append(", \"" + columnName + "\"");

      sbCmd.Append(" from " + table.FullQuotedName + " where \"" + ownerIdColumn + "\"=:ID and \"" + itemIdColumn + "\"");

      // Greater variants sort ascending and Less variants descending, so rows nearest to itemId
      // come first; Equal has no order by. Example: Less with itemId 10 over items 5, 8, 9, 12
      // yields 9, 8, 5.
      switch (rangeType)
      {
        case RangeType.Equal:
          sbCmd.Append("=:ItemID");
          break;
        case RangeType.Greater:
          sbCmd.Append(">:ItemID  order by \"" + itemIdColumn + "\" asc");
          break;
        case RangeType.GreaterEqual:
          sbCmd.Append(">=:ItemID order by \"" + itemIdColumn + "\" asc");
          break;
        case RangeType.Less:
          sbCmd.Append("<:ItemID  order by \"" + itemIdColumn + "\" desc");
          break;
        case RangeType.LessEqual:
          sbCmd.Append("<=:ItemID order by \"" + itemIdColumn + "\" desc");
          break;
      }
      cmd.CommandText = sbCmd.ToString();

      // Parameters are added in the same order as :ID and :ItemID appear in the text.
      cmd.Parameters.Add(new OracleParameter("ID", ownerId));
      cmd.Parameters.Add(new OracleParameter("ItemID", itemId));

      return ExecuteAndFetchItems(cmd, length);
    }

    /// <summary>
    /// Loads the items of several owners in one query; owner IDs are written into an IN list as
    /// literals, not bound, and rows come back sorted by owner and then by item.
    /// </summary>
    public override ArrayList LoadRange(ISchemaNode table,
      string ownerIdColumn,
      string itemIdColumn,
      long[] ownerIDs,
      ArrayList columns)
    {
      // "Select \"PersonID\", \"OrderID\" from \"Order\" where \"PersonID\" in (1, 2, 3, 4, 5, 6) order by \"PersonID\"" 

      this.sbCmd.Length = 0;
      this.sbCmd.Append("Select ");
      // This owner-then-item column pair is also reused as the order by list.
      string ownerAndItemIdColumns = "\"" + ownerIdColumn + "\", \"" + itemIdColumn + "\"";
      this.sbCmd.Append(ownerAndItemIdColumns);

      int numColumns = columns == null ? 0 : columns.Count;
      for (int i = 0; i < numColumns; i++)
      {
        this.sbCmd.Append(", \"" + (columns[i] as string) + "\"");
      }

      this.sbCmd.Append(" from " + table.FullQuotedName + " where \"" + ownerIdColumn + "\" in (");
      int numOwnerIDs = ownerIDs.Length;
      for (int i = 0; i < numOwnerIDs; i++)
      {
        // stop appending the ID's in the IN clause when we hit a 0, we can do this
        // because ownerIDs is always created with a default value of 0
        if (ownerIDs[i] == 0)
        {
          // Because of the break, any non-zero IDs after the first 0 are not included either.
          break;
        }

        if (i != 0) // append a "," if we're > the 1st record
        { this.sbCmd.Append(", "); }
        // Example: ownerIDs {4, 7, 0, 0} produces in (4, 7).
        this.sbCmd.Append(ownerIDs[i].ToString());
      }
      // the order by clause ensures that data come back in the correct order
      this.sbCmd.Append(") order by " + ownerAndItemIdColumns);


      base.EnsureCommandValid(this.cmd);
      // No parameters are needed because every value is inline; top 0 fetches every row.
      this.cmd.Parameters.Clear();

      this.cmd.CommandText = this.sbCmd.ToString();
      return this.ExecuteAndFetchItems(this.cmd, 0);
    }

    /// <summary>
    /// Loads one owner's rows whose columns equal every search criterion, selecting exactly the
    /// listed columns; both lists must be non-null.
    /// </summary>
    public override ArrayList LoadRange(ISchemaNode table, string ownerColumn, long ownerId, ArrayList searchCriteria, ArrayList columns)
    {
      if (searchCriteria == null)
        throw new ArgumentNullException("searchCriteria");

      if (columns == null)
        throw new ArgumentNullException("columns");

      base.EnsureCommandValid(cmd);
      cmd.Parameters.Clear();


      sbCmd.Length = 0;
      sbCmd.Append("Select ");

      for (int i = 0, count = columns.Count; i < count; i++)
        sbCmd.Append("\"" + (columns[i] as string) + "\",");
      // Each column name was followed by a comma, and this trims the one after the last.
      sbCmd.Length -= 1;

      sbCmd.Append(" from " + table.FullQuotedName);

      // The owner ID is written in as a literal here, while the criteria below are bound.
      sbCmd.Append(" where \"" + ownerColumn + "\"=" + ownerId.ToString());

      for (int i = 0, count = searchCriteria.Count; i < count; i++)
      {
        sbCmd.Append(" and");
        var criteria = (ColumnValue)searchCriteria[i];
        var parameter = (OracleParameter)utils.CreateParameter(criteria);
        // A null value becomes "is null", since "= null" never matches in SQL. Only non-null
        // criteria get a bound parameter, named from the loop index, so names can skip: with the
        // middle of three null you get P0 and P2.
        if (parameter.Value != null)
        {
          parameter.ParameterName = "P" + i.ToString();
          sbCmd.Append(" \"" + criteria.Column.Name + "\"=:" + parameter.ParameterName);
          cmd.Parameters.Add(parameter);
        }
        else
          sbCmd.Append(" \"" + criteria.Column.Name + "\" is null");
      }

      cmd.CommandText = sbCmd.ToString();

      return ExecuteAndFetchItems(cmd, 0);
    }

    public override void Clear(ISchemaNode table, string ownerIdColumn, long ownerId)
    {
      // Runs before the statement, so delayed savepoints are flushed before this delete reaches
      // the database; every modifying method starts the same way.
      base.Persister.FlushDelayedSavepoints();

      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();
      // No row-count check here, so clearing an owner that has no items is not an error.
      cmd.CommandText = "Delete from " + table.FullQuotedName + " where \"" + ownerIdColumn + "\"=:ID";
      cmd.Parameters.Add(new OracleParameter("ID", ownerId));

      cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Inserts one item with a caller-chosen item ID; the PL/SQL block checks SQL%ROWCOUNT on the
    /// server in the same round trip as the insert.
    /// </summary>
    public override void Add(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, ArrayList columnValues)
    {
      base.Persister.FlushDelayedSavepoints();

      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();

      // For clients with error sensivity we have to throw an exception and interrupt the operation
    
      sbCmd.Length = 0;
      sbCmd.Append("Begin\nInsert into " + table.FullQuotedName + " (\"" + ownerIdColumn + "\", \"" + itemIdColumn + "\"");
      int count = columnValues == null ? 0 : columnValues.Count;
      for (int i = 0;  i < count; i++)
        sbCmd.Append(", \"" + ((ColumnValue)columnValues[i]).Column.Name + "\"");
      sbCmd.Append(") values (:ID, :ItemID");

      cmd.Parameters.Add(new OracleParameter("ID", ownerId));
      cmd.Parameters.Add(new OracleParameter("ItemID", itemId));

      for (int i = 0; i < count; i++)
      {
        var columnValue = (ColumnValue)columnValues[i];
        var parameter = (OracleParameter)utils.CreateParameter(columnValue);
        // Parameters are named P0, P1, … after the list index, matching the column order above.
        parameter.ParameterName = "P" + i.ToString();
        sbCmd.Append(", :" + parameter.ParameterName);
        cmd.Parameters.Add(parameter);
      }

      // raise_application_error(-20221, …) reaches the client as an OracleException whose Number
      // is 20221, which is caught below.
      sbCmd.Append(");\nIf SQL%ROWCOUNT <> 1 then\n raise_application_error(-20221, 'DataObjects.NET error.');\nEnd if;\nEnd;");

      try
      {
        cmd.CommandText = sbCmd.ToString();
        cmd.ExecuteNonQuery();
      }
      catch (OracleException exception)
      {
        // Only the block's own row-count error is translated; any other Oracle error is rethrown
        // unchanged.
        if (exception.Number == 20221)
          throw new PersisterException("Specified item is already added by another transaction.");
        else
          throw;
      }
    }

    /// <summary>
    /// Inserts an item whose ID comes from the table's sequence and returns that new ID, read back
    /// through RETURNING INTO.
    /// </summary>
    public override long Add(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, ArrayList columnValues)
    {
      base.Persister.FlushDelayedSavepoints();

      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();

      sbCmd.Length = 0;
      sbCmd.Append("Insert into " + table.FullQuotedName + " (\"" + ownerIdColumn + "\", \"" + itemIdColumn + "\"");
      int count = columnValues == null ? 0 : columnValues.Count;
      for (int i = 0;  i < count; i++)
        sbCmd.Append(", \"" + ((ColumnValue)columnValues[i]).Column.Name + "\"");
      // The sequence name is built from table.Name rather than the quoted full name and shortened
      // by the naming manager; nextval takes the item column's place in the value list.
      sbCmd.Append(") values (:ID, \"" + base.Driver.NamingManager.ShortenIdentifier("SEQ_" + table.Name) + "\".nextval");

      cmd.Parameters.Add(new OracleParameter("ID", ownerId));

      for (int i = 0; i < count; i++)
      {
        var columnValue = (ColumnValue)columnValues[i];
        var parameter = (OracleParameter)utils.CreateParameter(columnValue);
        parameter.ParameterName = "P" + i.ToString();
        sbCmd.Append(", :" + parameter.ParameterName);
        cmd.Parameters.Add(parameter);
      }
      sbCmd.Append(") returning \"" + itemIdColumn + "\" into :ItemID");

    
      // Output parameter that RETURNING INTO fills with the generated item ID; it is added last,
      // after the P parameters, matching its position in the text.
      var outputItemIdParameter = new OracleParameter();
      outputItemIdParameter.ParameterName = "ItemID";
      outputItemIdParameter.DbType = System.Data.DbType.Int64;
      outputItemIdParameter.Direction = System.Data.ParameterDirection.Output;
      cmd.Parameters.Add(outputItemIdParameter);

      cmd.CommandText = sbCmd.ToString();
      cmd.ExecuteNonQuery();

      long res = Convert.ToInt64(outputItemIdParameter.Value);

      // A 0 read back is treated as a failure to obtain the generated key.
      if (res == 0)
        throw new PersisterException("Error on fetching item key (identity column).");

      return res;
    }

    /// <summary>
    /// Like the owner-based Add, but for tables with no owner column. At least one column value is
    /// required, and this is checked before any savepoint flush or command use.
    /// </summary>
    public override long Add(ISchemaNode table, string itemIdColumn, ArrayList columnValues)
    {
      int count = columnValues == null ? 0 : columnValues.Count;
      if (count == 0)
        throw new DataObjectsDotNetException("Internal error: Column values list is empty.");

      base.Persister.FlushDelayedSavepoints();

      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();

      sbCmd.Length = 0;
      sbCmd.Append("Insert into " + table.FullQuotedName + " (\"" + itemIdColumn + "\"");
      for (int i = 0;  i < count; i++)
        sbCmd.Append(", \"" + ((ColumnValue)columnValues[i]).Column.Name + "\"");
      sbCmd.Append(") values (\"" + base.Driver.NamingManager.ShortenIdentifier("SEQ_" + table.Name) + "\".nextval");

      for (int i = 0; i < count; i++)
      {
        var columnValue = (ColumnValue)columnValues[i];
        var parameter = (OracleParameter)utils.CreateParameter(columnValue);
        parameter.ParameterName = "P" + i.ToString();
        sbCmd.Append(", :" + parameter.ParameterName);
        cmd.Parameters.Add(parameter);
      }

      sbCmd.Append(") returning \"" + itemIdColumn + "\" into :ItemID");

      var outputItemIdParameter = new OracleParameter();
      outputItemIdParameter.ParameterName = "ItemID";
      outputItemIdParameter.DbType = System.Data.DbType.Int64;
      outputItemIdParameter.Direction = System.Data.ParameterDirection.Output;
      cmd.Parameters.Add(outputItemIdParameter);

      cmd.CommandText = sbCmd.ToString();
      cmd.ExecuteNonQuery();

      long res = Convert.ToInt64(outputItemIdParameter.Value);

      if (res == 0)
        throw new PersisterException("Error on fetching item key (identity column).");

      return res;
    }

    /// <summary>
    /// Updates the given columns of one existing item; columnValues is read without a null check.
    /// The block raises -20221 when no row or more than one row matched owner and item.
    /// </summary>
    public override void Set(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, ArrayList columnValues)
    {
      base.Persister.FlushDelayedSavepoints();

      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();


      // For clients with error sensivity we have to throw an exception and interrupt the operation
    
      
      sbCmd.Length = 0;
      sbCmd.Append("Begin\nUpdate " + table.FullQuotedName + " set ");
      // Example: two values for columns A and B give set "A"=:P0, "B"=:P1.
      for(int i = 0, count = columnValues.Count; i < count; i++)
      {
        if (i > 0)
          sbCmd.Append(", ");
        var columnValue = (ColumnValue)columnValues[i];
        var parameter = (OracleParameter)utils.CreateParameter(columnValue);
        parameter.ParameterName = "P" + i.ToString();
        sbCmd.Append("\"" + columnValue.Column.Name + "\"=:" + parameter.ParameterName);
        cmd.Parameters.Add(parameter);
      }

      sbCmd.Append(" where \"" + ownerIdColumn + "\"=:ID and \"" + itemIdColumn + "\"=:ItemID;");
      sbCmd.Append("\nIf SQL%ROWCOUNT <> 1 then\n raise_application_error(-20221, 'DataObjects.NET error.');\nEnd if;\nEnd;");

      // ID and ItemID are added after the P parameters, the same order in which their placeholders
      // appear in the text.
      cmd.Parameters.Add(new OracleParameter("ID", ownerId));
      cmd.Parameters.Add(new OracleParameter("ItemID", itemId));

      try
      {
        cmd.CommandText = sbCmd.ToString();
        cmd.ExecuteNonQuery();
      }
      catch (OracleException exception)
      {
        // A zero row count means no row with this owner and item existed when the update ran.
        if (exception.Number == 20221)
          throw new PersisterException("Item is already removed by another transaction.");
        else
          throw;
      }
    }

    /// <summary>
    /// Deletes exactly one item; the block raises -20221 if no row matched or more than one did.
    /// </summary>
    public override void Remove(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId)
    {
      base.Persister.FlushDelayedSavepoints();

      base.EnsureCommandValid(cmd);

      cmd.Parameters.Clear();
      cmd.CommandText = "Begin\nDelete from " + table.FullQuotedName + " where \"" + ownerIdColumn + "\"=:ID and \"" + itemIdColumn + "\"=:ItemID;\nIf SQL%ROWCOUNT <> 1 then\n raise_application_error(-20221, 'DataObjects.NET error.');\nEnd if;\nEnd;";
      cmd.Parameters.Add(new OracleParameter("ID", ownerId));
      cmd.Parameters.Add(new OracleParameter("ItemID", itemId));

      try
      {
        cmd.ExecuteNonQuery();
      }
      catch(OracleException exception)
      {
        if (exception.Number == 20221)
          throw new PersisterException("Item is already removed by another transaction.");
        else
          throw;
      }
    }

    /// <summary>
    /// Builds a collection query as a bare SELECT for subqueries, or as a PL/SQL block that opens
    /// :refcursor. Through the ref flag it reports whether DISTINCT was used, and it caps rows with
    /// ROWNUM when top is positive.
    /// </summary>
    public override string BuildQueryCommandText(bool forSubQuery, bool idOnly, ISchemaNode table, string aliasName, string ownerIdColumn, string itemIdColumn, QueryOptions options, long top, string sqlJoin, string sqlCondition, FtsCondition ftsCondition, string sqlRestriction, string sqlOrderBy, ArrayList columns, ref bool isDistinct)
    {
      if (ftsCondition != null)
        throw new InvalidSqlException("Full-text search condition can't be used with QueryResultType.Values option.");

      string alias = "\"" + aliasName + "\"";

      bool isCountOnly = (options & QueryOptions.CountOnly)!=0;
      bool isDistinctItems = (options & QueryOptions.DistinctItems) != 0;
      bool isDistinctOwners = (options & QueryOptions.DistinctOwners) != 0;
      // An order by is never emitted for count-only queries.
      bool orderByPresent = sqlOrderBy != "" && !isCountOnly;

      // DISTINCT is used only for DistinctItems queries that either count or are DistinctOwners
      // with no order by. Example: DistinctItems|DistinctOwners with no order gives true;
      // DistinctItems alone with an order by gives false.
      isDistinct = isDistinctItems && (isCountOnly || isDistinctOwners && !orderByPresent);
      // A positive top is applied in SQL unless DistinctItems was requested but SQL DISTINCT is
      // off, because a ROWNUM cap there would count rows before duplicates are removed.
      bool useLimit = top > 0 && (isDistinct || !isDistinctItems);

      string sqlItemId = alias + ".\"" + itemIdColumn + "\"";
      string columnNames = alias + ".\"" + ownerIdColumn + "\", " + sqlItemId;
      string distinctFirst = isDistinct ? "distinct " : "";
      string selectClause;

      if (isCountOnly)
      {
        selectClause = "count(" + (isDistinct ? distinctFirst + sqlItemId : "*") + ")";
      }
      else if(idOnly)
      {
        selectClause = distinctFirst + sqlItemId;
      }
      else
      {
        selectClause = distinctFirst + columnNames;
        // Extra columns are added only when neither DISTINCT nor DistinctOwners applies, so
        // distinct rows compare only owner and item IDs.
        if (!isDistinct && !isDistinctOwners && columns != null && columns.Count > 0)
        {
          int numCols = columns.Count;
          for (int i = 0; i < numCols; i++)
            selectClause += ", " + alias + ".\"" + (columns[i] as string) + "\"";
        }
      }

      // SQL code generation
      sbCmd.Length = 0;

      // Top-level queries become a block; ExecuteAndFetchItems, ExecuteReader and ExecuteScalar
      // spot the leading "Begin" and bind the cursor output.
      if (!forSubQuery)
        sbCmd.Append("Begin ");

      sbCmd.Append(OraclePersister.TranslateQueryOptionsToHints(options, table.FullQuotedName));

      if (!forSubQuery)
        sbCmd.Append("\n Open :refcursor for ");

      int selectStart = sbCmd.Length;
      sbCmd.Append(" Select ");
      sbCmd.Append((!isCountOnly && (options & QueryOptions.ForceOptimizer) == 0 && sqlOrderBy.Length <= 0) 
        ? (
        (useLimit && top > 0)
        ? "/*+first_rows(" + top + ")*/"
        : ""
        ) 
        : "/*+first_rows*/");
      sbCmd.Append(selectClause);
      sbCmd.Append(" from " + table.FullQuotedName + " " + alias);

      if (sqlJoin != "")
        sbCmd.Append("\n   " + sqlJoin);

      // main condition
      if (sqlCondition != "")
      {
        // Condition and restriction are each parenthesised before being joined with "and", so
        // operators inside either one cannot regroup across them.
        if (sqlRestriction != "")
          sbCmd.Append("\n  where (" + sqlCondition + ") and (" + sqlRestriction + ")");
        else
          sbCmd.Append("\n  where (" + sqlCondition + ")");
      }
      else
      {
        if (sqlRestriction != "")
          sbCmd.Append("\n  where (" + sqlRestriction + ")");
      }


      // order by clause
      if (orderByPresent)
        sbCmd.Append("\n  order by " + sqlOrderBy);

      if (useLimit && top > 0)
      {
        if(sqlOrderBy == "")
        {
          // Without an order by the cap joins the existing where or starts one. Example: top 10
          // with a condition adds " and ROWNUM<=10"; with neither condition nor restriction it
          // adds " where ROWNUM<=10".
          if(sqlCondition != "" || sqlRestriction != "")
            sbCmd.Append(" and ROWNUM<=" + top);
          else
            sbCmd.Append(" where ROWNUM<=" + top);
        }
        else
        {
          // Oracle assigns ROWNUM before ORDER BY, so the sorted select is wrapped and capped
          // outside, leaving the block text around it.
          string innerSelect = sbCmd.ToString(selectStart, sbCmd.Length - selectStart);
          sbCmd.Length = selectStart;
          sbCmd.Append(" Select * from (" + innerSelect + ") where ROWNUM<=" + top);
        }
      }

      if (!forSubQuery)
      {
        // Ends the Open statement and closes the block.
        sbCmd.Append(";");
        sbCmd.Append("\nEnd;");
      }

      return sbCmd.ToString();
    }



    public override ArrayList ExecuteAndFetchItems(IDbCommand command, long top)
    {
      // No field and no de-duplication, so every row is kept.
      return ExecuteAndFetchItems(null, null, command, top, false);
    }

    /// <summary>
    /// Runs the command and returns one entry per row: the raw value for single-column rows and a
    /// column-name dictionary otherwise. With distinct, only the first row for each owner/item key
    /// is kept.
    /// </summary>
    public override ArrayList ExecuteAndFetchItems(Field field, Culture fieldCulture, IDbCommand command, long top, bool distinct)
    {
      ArrayList res = new ArrayList();
      bool using2Columns = false;
      Hashtable hashtable = null;
      string ownerIdColumnAlias = cID;
      string itemIdColumnAlias = cTypeId;
      
      if (distinct)
      {
        if(field == null)
          throw new ArgumentNullException("field");

        hashtable = new Hashtable();

        // When the root field is a collection, the key uses its owner and item columns; otherwise
        // only the cID column is read and the second half of the key is 0, so rows are
        // de-duplicated by that value alone.
        ICollectionField collection = field.RootField as ICollectionField;

        if (collection != null)
        {
          using2Columns = true;
          ownerIdColumnAlias = collection.GetOwnerIdColumnName(fieldCulture);
          itemIdColumnAlias = collection.GetItemIdColumnName(fieldCulture);
        }
      }

      // Query text built as a block starts with "Begin", so a ref cursor output is needed to read
      // its rows.
      bool beginBlock = command.CommandText.Substring(0, 5)=="Begin";
      OracleParameter refCursorParameter = null;
      if (beginBlock)
      {
        // Output RefCursor parameter bound to :refcursor; the reader then returns the rows of the
        // cursor the block opens.
        refCursorParameter = new OracleParameter();
        refCursorParameter.ParameterName = "refcursor";
        refCursorParameter.OracleDbType = OracleDbType.RefCursor;
        refCursorParameter.Direction = System.Data.ParameterDirection.Output;
        command.Parameters.Add(refCursorParameter);
      }

      try
      {
        using(OracleDataReader reader = command.ExecuteReader() as OracleDataReader)
        {
          // top 0 means no cap: every row is read.
          if (top == 0)
          {
            while (reader.Read())
            {
              int fieldCount = reader.FieldCount;
              // Single-column rows are stored as their raw value and never de-duplicated; only
              // wider rows go through the key check.
              if(fieldCount > 1)
              {
                if (distinct)
                {
                  long left = Convert.ToInt64(reader[ownerIdColumnAlias]);
                  long right = using2Columns ? Convert.ToInt64(reader[itemIdColumnAlias]) : 0;
                  var key = new Int64x2(left, right);

                  if (hashtable.ContainsKey(key))
                    continue;
                  else
                    hashtable.Add(key, null);
                }

                IDictionary columnValues = new HybridDictionary(fieldCount);
                for (int i = 0; i < fieldCount; i++)
                {
                  string name = reader.GetName(i);
                  // Decimal columns are read as OracleDecimal and that value is passed to
                  // ConvertFromStorageValue instead of the result of GetValue.
                  if (reader.GetFieldType(i) == typeof(decimal))
                    columnValues.Add(name, utils.ConvertFromStorageValue(name, reader.GetOracleDecimal(i)));
                  else
                    columnValues.Add(name, utils.ConvertFromStorageValue(name, reader.GetValue(i)));
                }
                res.Add(columnValues);
              }
              else 
                res.Add(reader[0]);
            }
          }
          else
          {
            // cnt drops for every row kept, so skipped duplicates do not use up the cap. Example:
            // top 2 over keys (1,5), (1,5), (1,6) keeps both distinct rows.
            long cnt = top;
            while (reader.Read() && cnt > 0)
            {
              int fieldCount = reader.FieldCount;
              if (fieldCount > 1)
              {
                if (distinct)
                {
                  long left = Convert.ToInt64(reader[ownerIdColumnAlias]);
                  long right = using2Columns ? Convert.ToInt64(reader[itemIdColumnAlias]) : 0;
                  var key = new Int64x2(left, right);

                  if (hashtable.ContainsKey(key))
                  {
                    continue;
                  }
                  else
                  {
                    hashtable.Add(key, null);
                    cnt--;
                  }
                }
                else
                  cnt--;

                HybridDictionary columnValues = new HybridDictionary(fieldCount);
                for (int i = 0; i < fieldCount; i++)
                {
                  if (reader.GetFieldType(i) == typeof(decimal))
                    columnValues.Add(reader.GetName(i), utils.ConvertFromStorageValue(reader.GetName(i), reader.GetOracleDecimal(i)));
                  else
                    columnValues.Add(reader.GetName(i), utils.ConvertFromStorageValue(reader.GetName(i), reader.GetValue(i)));
                }
                res.Add(columnValues);
              }
              else
              {
                res.Add(reader[0]);
                cnt--;
              }
            }
          }
          reader.Close();
        }
      }
      finally
      {
        // Removing the cursor parameter in finally restores the shared command's parameter list
        // even when execution throws.
        if(beginBlock)
          command.Parameters.Remove(refCursorParameter);
      }

      return res;
    }
    /// <summary>
    /// Key for the de-duplication hashtable. Equals and GetHashCode both use both halves, so two
    /// rows with the same owner and item IDs find the same entry.
    /// </summary>
    private struct Int64x2
    {
      public readonly long L;
      public readonly long R;

      public override int GetHashCode()
      {
        // Sums the halves' hash codes; pairs such as (1,2) and (2,1) share a hash but Equals still
        // tells them apart.
        return L.GetHashCode() + R.GetHashCode();
      }

      public override bool Equals(object obj)
      {
        if(obj == null)
          return false;
        if(!(obj is Int64x2))
          return false;

        var c = (Int64x2) obj;
        if (L == c.L && R == c.R)
          return true;
        else
          return false;
      }

      public static bool operator ==(Int64x2 a, Int64x2 b)
      {
        return a.L == b.L && a.R == b.R;
      }

      public static bool operator !=(Int64x2 a, Int64x2 b)
      {
        return a.L != b.L || a.R != b.R;
      }

      public Int64x2(long l, long r)
      {
        this.L = l;
        this.R = r;
      }
    }


    /// <summary>
    /// Same refcursor handling as ExecuteAndFetchItems, but the open reader is returned, and the
    /// caller owns it and must dispose it.
    /// </summary>
    public override IDataReader ExecuteReader(System.Data.IDbCommand command)
    {
      bool beginBlock = command.CommandText.Substring(0, 5)=="Begin";
      OracleParameter refCursorParameter = null;
      if (beginBlock)
      {
        refCursorParameter = new OracleParameter();
        refCursorParameter.ParameterName = "refcursor";
        refCursorParameter.OracleDbType = OracleDbType.RefCursor;
        refCursorParameter.Direction = System.Data.ParameterDirection.Output;
        command.Parameters.Add(refCursorParameter);
      }
      try
      {
        return command.ExecuteReader();
      }
      finally
      {
        if(beginBlock)
          command.Parameters.Remove(refCursorParameter);
      }
    }

    /// <summary>
    /// Same refcursor handling for a single value.
    /// </summary>
    public override object ExecuteScalar(System.Data.IDbCommand command)
    {
      bool beginBlock = command.CommandText.Substring(0, 5)=="Begin";
      OracleParameter refCursorParameter = null;
      if (beginBlock)
      {
        refCursorParameter = new OracleParameter();
        refCursorParameter.ParameterName = "refcursor";
        refCursorParameter.OracleDbType = OracleDbType.RefCursor;
        refCursorParameter.Direction = System.Data.ParameterDirection.Output;
        command.Parameters.Add(refCursorParameter);
      }
      try
      {
        return command.ExecuteScalar();
      }
      finally
      {
        if(beginBlock)
          command.Parameters.Remove(refCursorParameter);
      }
    }

    /// <summary>
    /// No refcursor parameter is added here, unlike the reading helpers.
    /// </summary>
    public override void ExecuteNonQuery(System.Data.IDbCommand command)
    {
      command.ExecuteNonQuery();
    }


    /// <summary>
    /// Creates the shared command on the persister's connection and reads the ID and TypeID field
    /// names from the session's DataObject type.
    /// </summary>
    public OraclePersisterForCollections(Persister persister)
      : base(persister)
    {
      cmd = (OracleCommand)this.Driver.CreateCommand(this.Connection);
      utils = (OracleUtils)this.Driver.Utils;

      var ourType = this.Session.Types[typeof(DataObject)];
      this.cID = ourType.Fields["ID"].Name;
      this.cTypeId = ourType.Fields["TypeID"].Name;
    }
  }
}

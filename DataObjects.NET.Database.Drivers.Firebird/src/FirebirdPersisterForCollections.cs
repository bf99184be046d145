/*
 * Runs the Firebird SQL for collection tables, whose rows link an owner id to an item id plus
 * optional value columns: counting, min/max of item ids, paged range loads, inserts with
 * generator-made ids, updates and deletes. One FbCommand and one StringBuilder are created once
 * and reused by every method, which clears the parameters and rebuilds the text on each call, so
 * SetTransaction and SetCommandTimeout carry over to all later calls. Read results go through
 * ExecuteAndFetchItems, which turns each row into a name-to-value dictionary or a bare value and
 * can drop repeated id pairs to emulate DISTINCT on the client. BuildQueryCommandText only
 * composes SELECT text and runs nothing.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Data;
using DataObjects.NET.Exceptions;
using DataObjects.NET.FullText;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.ObjectModel;
using FirebirdSql.Data.FirebirdClient;

namespace DataObjects.NET.Database.Drivers.Firebird
{
	/// <summary>
	/// Extension of <see cref="PersisterForCollections"/> for <see cref="FirebirdDriver"/>.
	/// </summary>
	public class FirebirdPersisterForCollections : PersisterForCollections
	{
		/// <summary>
		/// Shared by every method: each call overwrites its CommandText and parameter list, so
		/// calls on one instance must not overlap.
		/// </summary>
		FbCommand cmd;
		Utils utils;

		/// <summary>
		/// Shared text buffer; every builder resets Length to 0 before use, and
		/// BuildQueryCommandText uses it twice in a row.
		/// </summary>
		StringBuilder sbCmd = new StringBuilder(256);

		/// <summary>
		/// Names of the ID and TypeID columns of the DataObject root type;
		/// ExecuteAndFetchItems reads these columns by default when it drops duplicate rows.
		/// </summary>
		readonly string cID;
		readonly string cTypeId;

		/// <summary>
		/// Initializes a new instance of the <see cref="FirebirdPersisterForCollections"></see> that uses specified <see cref="T:Persister">Persister</see>.
		/// </summary>
		/// <param name="persister">Persister containing this instance.</param>
		public FirebirdPersisterForCollections(Persister persister)
			: base(persister)
		{
			// The command is bound to the persister's connection once here; later calls change
			// only its text, parameters, transaction and timeout.
			cmd = (FbCommand)Driver.CreateCommand(Connection);
			utils = Driver.Utils;

			// Column names are looked up through the session's type model, not hard-coded.
			ObjectModel.Type rootType = Session.Types[typeof(DataObject)];
			cID = ((KeyField) rootType.Fields["Key"]).IdColumn.Name;
			cTypeId = ((KeyField) rootType.Fields["Key"]).TypeIdColumn.Name;
		}

		/// <summary> 
		/// Setts the command timeout for all commands.
		/// </summary>
		/// <param name="commandTimeout">The command timeout.</param>
		public override void SetCommandTimeout(int commandTimeout)
		{
			EnsureCommandValid(cmd);
			// Set on the shared command, so the timeout holds for every statement this instance
			// runs afterwards.
			cmd.CommandTimeout = commandTimeout;
		}

		/// <summary>
		/// Sets the transaction for all commands.
		/// </summary>
		/// <param name="transaction">The transaction.</param>
		public override void SetTransaction(IDbTransaction transaction)
		{
			EnsureCommandValid(cmd);
			// The cast means the transaction must be an FbTransaction; it then covers all later
			// statements on the shared command.
			cmd.Transaction = (FbTransaction)transaction;
		}

		/// <summary>
		/// Counts the specified item.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <returns>Items count.</returns>
		public override int Count(ISchemaNode table, string ownerIdColumn, long ownerId)
		{
			EnsureCommandValid(cmd);
			// The reused command still holds the previous call's parameters, so they are cleared
			// before new ones are added.
			cmd.Parameters.Clear();
			cmd.CommandText = "Select count(*) from " + table.FullQuotedName +
				" where \"" + ownerIdColumn + "\"= ?";
			// Bound to the single ? placeholder; count(*) returns 0 when the owner has no items.
			cmd.Parameters.Add(new FbParameter("@ID", ownerId));

			return Convert.ToInt32(cmd.ExecuteScalar());
		}
		
		/// <summary>
		/// Min the specified item.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <returns></returns>
		public override long Min(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId)
		{
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			// Table and column names are put into the text in double quotes; only the owner id
			// goes in as a parameter.
			cmd.CommandText = "Select min(\"" + itemIdColumn + "\") from " + table.FullQuotedName +
				" where \"" + ownerIdColumn + "\"= ?";
			cmd.Parameters.Add(new FbParameter("@ID", ownerId));

			object result = cmd.ExecuteScalar();
			// min over no matching rows yields DBNull, which is reported as -1 so callers can tell
			// an empty collection from a real id.
			if (result is DBNull)
				return -1;
			else
				return Convert.ToInt64(result);
		}
		
		/// <summary>
		/// Max the specified item.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <returns></returns>
		public override long Max(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId)
		{
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			cmd.CommandText = "Select max(\"" + itemIdColumn + "\") from " + table.FullQuotedName +
				" where \"" + ownerIdColumn + "\"= ?";
			cmd.Parameters.Add(new FbParameter("@ID", ownerId));

			object result = cmd.ExecuteScalar();
			// Same empty-collection rule as Min: no rows gives -1.
			if (result is DBNull)
				return -1;
			else
				return Convert.ToInt64(result);
		}

		// Loader methods

		/// <summary>
		/// Loads the range.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <param name="itemId">The item id.</param>
		/// <param name="rangeType">Type of the range.</param>
		/// <param name="length">The length.</param>
		/// <returns>Fetched ids.</returns>
		public override ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, RangeType rangeType, long length)
		{
			// Passing null columns selects only the item id column, so each result is a bare id
			// value, not a dictionary.
			return LoadRange(table, ownerIdColumn, itemIdColumn, ownerId, itemId, rangeType, length, null);
		}

		/// <summary>
		/// Loads the range.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <param name="itemId">The item id.</param>
		/// <param name="rangeType">Type of the range.</param>
		/// <param name="length">The length.</param>
		/// <param name="columns">The columns.</param>
		/// <returns>Fetched dictionaries or a single value.</returns>
		public override ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, RangeType rangeType, long length, ArrayList columns)
		{
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();

			sbCmd.Length = 0;
			sbCmd.Append("Select");
			// Firebird's FIRST clause limits the row count; Equal never gets one, and length 0
			// also means no limit.
			if (rangeType != RangeType.Equal && length != 0)
				sbCmd.Append(" first " + length.ToString());
			sbCmd.Append(" \"" + itemIdColumn + "\"");

			// Extra columns follow the item id; with any extra column each row comes back as a
			// dictionary keyed by column name.
			for (int i = 0, j = (columns != null) ? columns.Count : 0; i < j; i++)
				sbCmd.Append(", \"" + (columns[i] as string) + "\"");

			sbCmd.Append(" from " + table.FullQuotedName +
				" where \"" + ownerIdColumn + "\"= ? and \"" + itemIdColumn + "\"");
			// Greater kinds sort ascending and Less kinds descending, so FIRST N takes the N items
			// nearest to itemId. Example: items 1 to 10, itemId 5, Less, length 2 gives 4 and 3 in
			// that order.
			switch (rangeType) {
				case RangeType.Equal:
					sbCmd.Append("= ?");
					break;
				case RangeType.Greater:
					sbCmd.Append("> ? order by \"" + itemIdColumn + "\" asc");
					break;
				case RangeType.GreaterOrEqual:
					sbCmd.Append(">= ? order by \"" + itemIdColumn + "\" asc");
					break;
				case RangeType.Less:
					sbCmd.Append("< ? order by \"" + itemIdColumn + "\" desc");
					break;
				case RangeType.LessOrEqual:
					sbCmd.Append("<= ? order by \"" + itemIdColumn + "\" desc");
					break;
			}
			cmd.CommandText = sbCmd.ToString();

			// The ? placeholders are filled in the order the parameters are added, so the owner id
			// must come before the item id.
			cmd.Parameters.Add(new FbParameter("@ID", ownerId));
			cmd.Parameters.Add(new FbParameter("@ItemID", itemId));

			// length is also passed as the client-side row limit when reading.
			return ExecuteAndFetchItems(cmd, length);
		}

		/// <summary>
		/// Loads the range.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="ownerIDs">The owner I ds.</param>
		/// <param name="columns">The columns.</param>
		/// <returns>Fetched dictionaries or a single value.</returns>
		public override ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long[] ownerIDs, ArrayList columns)
		{
			// id1, id2, id3, id4, ....

			sbCmd.Length = 0;
			sbCmd.Append("Select ");
			// The same owner and item pair is reused in the order by, so rows come back grouped by
			// owner, then by item.
			string idColumns = "\"" + ownerIdColumn + "\", \"" + itemIdColumn + "\"";
			sbCmd.Append(idColumns);

			for (int i = 0, j = (columns != null) ? columns.Count : 0; i < j; i++)
				sbCmd.Append(", \"" + (columns[i] as string) + "\"");

			sbCmd.Append(" from " + table.FullQuotedName +
				" where \"" + ownerIdColumn + "\" in (");

			// Owner ids go into the text as literals, not parameters; the loop stops at the first
			// zero id, so zeros at the end of the array are ignored.
			for (int i = 0, j = ownerIDs.Length; i < j && ownerIDs[i] != 0; i++) {
				sbCmd.Append(ownerIDs[i].ToString());
				sbCmd.Append(", ");
			}
			// Removes the ", " left after the last id.
			sbCmd.Length -= 2;

			sbCmd.Append(") order by " + idColumns);

			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			cmd.CommandText = sbCmd.ToString();

			// No row limit here: all rows for all listed owners are read.
			return ExecuteAndFetchItems(cmd, 0);
		}

		/// <summary>
		/// Loads the range.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerColumn">The owner column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <param name="searchCriteria">The search criteria.</param>
		/// <param name="columns">The columns.</param>
		/// <returns>Fetched dictionaries or a single value.</returns>
		public override ArrayList LoadRange(ISchemaNode table, string ownerColumn, long ownerId, ArrayList searchCriteria, ArrayList columns)
		{
			// Both lists are required; an empty criteria list just leaves only the owner
			// condition.
			if (searchCriteria == null)
				throw new ArgumentNullException("searchCriteria");
			if (columns == null)
				throw new ArgumentNullException("columns");

			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();

			sbCmd.Length = 0;
			sbCmd.Append("Select ");

			// Columns

			for (int i = 0, j = columns.Count; i < j; i++)
				sbCmd.Append("\"" + (columns[i] as string) + "\",");
			// Drops the comma after the last column name.
			sbCmd.Length--;

			sbCmd.Append(" from " + table.FullQuotedName);

			// Owner clause
			sbCmd.Append(" where \"" + ownerColumn + "\"=" + ownerId.ToString());

			// Other conditions

			for (int i = 0, j = searchCriteria.Count; i < j; i++) {
				// Every criterion is joined with and, so a row must match all of them.
				sbCmd.Append(" and");

				ColumnValue cv = (ColumnValue) searchCriteria[i];
				object value = cv.Value;
				// A null value becomes an is null test, since = with NULL never matches in SQL; no
				// parameter is added for it, so parameter positions follow only the non-null
				// criteria.
				if (value != null) {
					string pName = "@P" + i.ToString();
					sbCmd.Append(" \"" + cv.Column.Name + "\"= ?");

					FbParameter parameter = new FbParameter(pName, value);
					// The parameter's DbType comes from the column's SQL type through the driver
					// utils, not from the .NET type of the value.
					parameter.DbType = utils.GetDbType(cv.Column.SqlType);

					cmd.Parameters.Add(parameter);
				}
				else
					sbCmd.Append(" \"" + cv.Column.Name + "\" is null");
			}

			cmd.CommandText = sbCmd.ToString();
			// Get data
			return ExecuteAndFetchItems(cmd, 0);
		}

		/// <summary>
		/// Clears the items associated with the specified owner.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="ownerId">The owner id.</param>
		public override void Clear(ISchemaNode table, string ownerIdColumn, long ownerId)
		{
			// Pending savepoints are flushed before any statement that changes data; every
			// modifying method here does this first.
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			cmd.CommandText = "Delete from " + table.FullQuotedName + " where \"" + ownerIdColumn + "\"= ?";
			cmd.Parameters.Add(new FbParameter("@ID", ownerId));

			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Adds the specified item.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <param name="itemId">The item id.</param>
		/// <param name="columnValues">The column values.</param>
		public override void Add(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, ArrayList columnValues)
		{
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();

			sbCmd.Length = 0;
			// Column order in the insert list is owner, item, then each ColumnValue, and the
			// parameters below are added in the same order.
			sbCmd.Append("Insert into " + table.FullQuotedName + " (\"" + ownerIdColumn + "\", \"" + itemIdColumn + "\"");

			int count = (columnValues != null) ? columnValues.Count : 0;
			for (int i = 0; i < count; i++)
				sbCmd.Append(", \"" + (columnValues[i] as ColumnValue).Column.Name + "\"");

			sbCmd.Append(") values (?, ?");
			cmd.Parameters.Add(new FbParameter("@ID", ownerId));
			cmd.Parameters.Add(new FbParameter("@ItemID", itemId));

			for (int i = 0; i < count; i++) {
				ColumnValue cv = (ColumnValue) columnValues[i];

				string pName = "@P" + i.ToString();
				sbCmd.Append(", ?");

				FbParameter parameter = new FbParameter(pName, cv.Value);
				parameter.DbType = utils.GetDbType(cv.Column.SqlType);
				cmd.Parameters.Add(parameter);
			}

			sbCmd.Append(")");
			cmd.CommandText = sbCmd.ToString();

			int rowCount = cmd.ExecuteNonQuery();
			// Any affected-row count other than 1 is reported as the item having been added by
			// another transaction.
			if (rowCount!=1)
				throw new PersisterException("Specified item is already added by another transaction.");
		}
		
		/// <summary>
		/// Adds the specified item.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <param name="columnValues">The column values.</param>
		/// <returns>Item id.</returns>
		public override long Add(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, ArrayList columnValues)
		{
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();

			// Generating an id

			string generatorName = ((FirebirdNamingManager) Driver.NamingManager).GetGeneratorName( table.Name, itemIdColumn );
			// gen_id with step 1 advances the table's Firebird generator and returns the new
			// value; rdb$database has one row, so exactly one value comes back.
			cmd.CommandText = String.Format("Select gen_id(\"{0}\", 1) from rdb$database", generatorName);
			long itemId = Convert.ToInt64(cmd.ExecuteScalar());

			// A zero from the generator is treated as a failed key fetch and nothing is inserted.
			if (itemId == 0)
				throw new PersisterException("Error on fetching item key (identity column).");
			
			// Cleared again because the same command now turns from the generator query into the
			// insert.
			cmd.Parameters.Clear();

			sbCmd.Length = 0;
			sbCmd.Append("Insert into " + table.FullQuotedName + " (\"" + ownerIdColumn + "\", \"" + itemIdColumn + "\"");

			int count = (columnValues != null) ? columnValues.Count : 0;
			for (int i = 0; i < count; i++)
				sbCmd.Append(", \"" + (columnValues[i] as ColumnValue).Column.Name + "\"");

			sbCmd.Append(") values (?, ?");
			cmd.Parameters.Add(new FbParameter("@ID", ownerId));
			cmd.Parameters.Add(new FbParameter("@ItemID", itemId));

			for (int i = 0; i < count; i++) {
				ColumnValue cv = (ColumnValue) columnValues[i];

				string pName = "@P" + i.ToString();
				sbCmd.Append(", ?");

				FbParameter parameter = new FbParameter(pName, cv.Value);
				parameter.DbType = utils.GetDbType(cv.Column.SqlType);
				cmd.Parameters.Add(parameter);
			}

			sbCmd.Append(")");
			cmd.CommandText = sbCmd.ToString();

			int rowCount = cmd.ExecuteNonQuery();
			if (rowCount != 1)
				throw new PersisterException("Error on inserting the item.");

			// Returns the generator value used as the new row's item id.
			return itemId;
		}

		/// <summary>
		/// Adds the specified item.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="columnValues">The column values.</param>
		/// <returns>Item id.</returns>
		public override long Add(ISchemaNode table, string itemIdColumn, ArrayList columnValues)
		{
			int count = (columnValues != null) ? columnValues.Count : 0;
			// This overload has no owner column, so at least one value column is required to
			// insert anything besides the id.
			if (count == 0)
				throw new DataObjectsDotNetException("Internal error: Column values list is empty.");

			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();

			// Generating an id

			string generatorName = ((FirebirdNamingManager) Driver.NamingManager).GetGeneratorName( table.Name, itemIdColumn );
			cmd.CommandText = String.Format("Select gen_id(\"{0}\", 1) from rdb$database", generatorName);
			long itemId = Convert.ToInt64(cmd.ExecuteScalar());

			if (itemId == 0)
				throw new PersisterException("Error on fetching item key (identity column).");
			
			cmd.Parameters.Clear();

			sbCmd.Length = 0;
			sbCmd.Append("Insert into " + table.FullQuotedName + " (\"" + itemIdColumn + "\"");

			for (int i = 0; i < count; i++)
				sbCmd.Append(", \"" + (columnValues[i] as ColumnValue).Column.Name + "\"");

			sbCmd.Append(") values (?");
			cmd.Parameters.Add(new FbParameter("@ItemID", itemId));

			for (int i = 0; i < count; i++) {
				ColumnValue cv = (ColumnValue) columnValues[i];

				string pName = "@P" + i.ToString();
				sbCmd.Append(", ?");

				FbParameter parameter = new FbParameter(pName, cv.Value);
				parameter.DbType = utils.GetDbType(cv.Column.SqlType);
				cmd.Parameters.Add(parameter);
			}

			sbCmd.Append(")");
			cmd.CommandText = sbCmd.ToString();

			int rowCount = cmd.ExecuteNonQuery();
			if (rowCount != 1)
				throw new PersisterException("Error on inserting the item.");

			return itemId;
		}

		/// <summary>
		/// Sets the specified item.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <param name="itemId">The item id.</param>
		/// <param name="columnValues">The column values.</param>
		public override void Set(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId, ArrayList columnValues)
		{
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();

			sbCmd.Length = 0;
			sbCmd.Append("Update " + table.FullQuotedName + " set ");

			// columnValues must not be null here, unlike in Add.
			int count = columnValues.Count;
			for (int i = 0; i < count; i++) {
				ColumnValue cv = (ColumnValue) columnValues[i];

				string pName = "@P" + i.ToString();
				sbCmd.Append("\"" + cv.Column.Name + "\"= ?, ");

				FbParameter parameter = new FbParameter(pName, cv.Value);
				parameter.DbType = utils.GetDbType(cv.Column.SqlType);
				cmd.Parameters.Add(parameter);
			}
			// Trims the trailing ", " after the last assignment; with no columns nothing is
			// trimmed.
			if (count > 0)
				sbCmd.Length = sbCmd.Length - 2;
			// Value parameters come first and the owner and item ids last, matching the order of
			// the ? placeholders in the text.
			sbCmd.Append(" where \"" + ownerIdColumn + "\"= ? and \"" + itemIdColumn + "\"= ?");
			cmd.Parameters.Add(new FbParameter("@ID", ownerId));
			cmd.Parameters.Add(new FbParameter("@ItemID", itemId));
			cmd.CommandText = sbCmd.ToString();

			int rowCount = cmd.ExecuteNonQuery();
			// Zero affected rows means the owner/item row no longer exists.
			if (rowCount != 1)
				throw new PersisterException("Item is already removed by another transaction.");
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="ownerId">The owner id.</param>
		/// <param name="itemId">The item id.</param>
		public override void Remove(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId)
		{
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			cmd.CommandText = "Delete from " + table.FullQuotedName + " where \"" + ownerIdColumn + "\"= ? and \"" + itemIdColumn + "\"= ?";
			cmd.Parameters.Add(new FbParameter("@ID", ownerId));
			cmd.Parameters.Add(new FbParameter("@ItemID", itemId));

			int count = cmd.ExecuteNonQuery();
			// A count other than 1 is reported as the item having been removed already.
			if (count != 1)
				throw new PersisterException("Item is already removed by another transaction.");
		}

		// Command Text builders

		/// <summary>
		/// Builds the query command text.
		/// </summary>
		/// <param name="forSubQuery">Whether the query is subquery.</param>
		/// <param name="idOnly">Whether id only should be returned.</param>
		/// <param name="table">The table.</param>
		/// <param name="aliasName">Name of the alias.</param>
		/// <param name="ownerIdColumn">The owner id column.</param>
		/// <param name="itemIdColumn">The item id column.</param>
		/// <param name="options">The options.</param>
		/// <param name="top">The top.</param>
		/// <param name="sqlJoin">The SQL join.</param>
		/// <param name="sqlCondition">The SQL condition.</param>
		/// <param name="ftsCondition">The FTS condition.</param>
		/// <param name="sqlRestriction">The SQL restriction.</param>
		/// <param name="sqlOrderBy">The SQL order by.</param>
		/// <param name="columns">The columns.</param>
		/// <param name="isDistinct">Whether resulting query should be distinct.</param>
		/// <returns>Command text for component query.</returns>
		public override string BuildQueryCommandText(bool forSubQuery, bool idOnly, ISchemaNode table, string aliasName, string ownerIdColumn, string itemIdColumn, QueryOptions options, long top, string sqlJoin, string sqlCondition, FtsCondition ftsCondition, string sqlRestriction, string sqlOrderBy, ArrayList columns, ref bool isDistinct)
		{
			// This builder has no full-text support; any FTS condition is refused.
			if (ftsCondition != null)
				throw new InvalidSqlException("Full-text search condition can't be used with QueryResultType.Values option.");

			string tAlias = "\"" + aliasName + "\"";

			bool distinct = ((QueryOptions.Distinct & options) != 0);
			bool count = ((QueryOptions.Count & options) != 0);
			bool skipNonExistentReferences = ((QueryOptions.SkipNonExistentReferences & options) != 0);
			bool hasOrder = (sqlOrderBy != "") && !count;
			// DISTINCT goes into the SQL only for counts, or for SkipNonExistentReferences without
			// an order by; the ref flag reports this back. Example: Distinct with an order by and
			// no Count gives false.
			isDistinct = (distinct && (count || (skipNonExistentReferences && !hasOrder)));
			// FIRST is used only when the SQL itself does the distinct work or none was asked.
			// Example: top 20, Distinct, order by present: isDistinct is false, so no FIRST is
			// written and all rows come back.
			bool hasTop = (top > 0) && (isDistinct || !distinct);

			// sorted and distinct must not be at once

			string itemIdFull = tAlias + ".\"" + itemIdColumn + "\"";
			string idColumns = tAlias + ".\"" + ownerIdColumn + "\", " + itemIdFull;
			string first = (!hasTop) ? String.Empty : "first " + top.ToString() + " ";
			string dist = (!isDistinct) ? String.Empty : "distinct ";

			string columnList;
			// Count replaces the column list with count(*), or count of the distinct item ids when
			// isDistinct is set, and never gets FIRST.
			if (count)
				columnList = "count(" + (isDistinct ? dist + itemIdFull : "*") + ")";
			else if (idOnly)
				columnList =  first + dist + itemIdFull;
			else {
				// The column list is built in sbCmd and copied to a string before sbCmd is reset
				// for the full statement.
				sbCmd.Length = 0;
				sbCmd.Append(idColumns);

				// Extra value columns are added only when neither DISTINCT nor
				// SkipNonExistentReferences is in effect, so in those cases only the owner and
				// item id pair is selected.
				if (!isDistinct && !skipNonExistentReferences && columns != null && columns.Count > 0)
					for (int i = 0, j = columns.Count; i < j; i++)
						sbCmd.Append(", " + tAlias + ".\"" + (columns[i] as string) + "\"");

				columnList = first + dist + sbCmd.ToString();
			}

			sbCmd.Length = 0;
			sbCmd.Append("Select " + columnList + " from " + table.FullQuotedName + " " + tAlias);

			// Hints from the query options are appended right after the table alias.
			sbCmd.Append(FirebirdPersister.TranslateQueryOptionsToHints(options));

			if (sqlJoin != "")
				sbCmd.Append("\n  " + sqlJoin);

			// Condition and restriction are each wrapped in parentheses before being joined with
			// and, so an or inside either keeps its meaning.
			if (sqlCondition != "") {
				if (sqlRestriction != "")
					sbCmd.Append("\nwhere (" + sqlCondition + ") and (" + sqlRestriction + ")");
				else
					sbCmd.Append("\nwhere (" + sqlCondition + ")");
			}
			else if (sqlRestriction != "")
				sbCmd.Append("\nwhere (" + sqlRestriction + ")");

			// A count query never gets an order by, matching hasOrder.
			if (sqlOrderBy != "" && ((options & QueryOptions.Count) == 0))
				sbCmd.Append("\norder by " + sqlOrderBy);

			return sbCmd.ToString();
		}

		// Command executors

		/// <summary>
		/// Executes the command and fetches the items.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="top">The top count.</param>
		/// <returns>Fetched dictionaries or a single value.</returns>
		public override ArrayList ExecuteAndFetchItems(IDbCommand command, long top)
		{
			// No field and no distinct: every row is kept.
			return ExecuteAndFetchItems(null, null, command, top, false);
		}

		/// <summary>
		/// Executes the command and fetches the items.
		/// </summary>
		/// <param name="field">The field related to fetched items.</param>
		/// <param name="fieldCulture">Target <see cref="FieldInfo.CurrentCulture">X.Field.CurrentCulture</see> of SELECTed entity (entities) field</param>
		/// <param name="command">The command.</param>
		/// <param name="top">The top count.</param>
		/// <param name="distinct">If set to <see langword="true"/>, resulting collection will contain only distinct records.</param>
		/// <returns>Fetched dictionaries or a single value.</returns>
		public override ArrayList ExecuteAndFetchItems(Field field, Culture fieldCulture, IDbCommand command, long top, bool distinct)
		{
			// Holds dictionaries for multi-column rows and bare values for single-column rows.
			ArrayList ResultSet = new ArrayList();

			bool isCollectionField;
			Hashtable distinctHash = null;
			string columnID = cID;
			string columnTypeID = cTypeId;

			// Turn on DISTINCT in collection query
			if (distinct) {
				// Distinct emulation needs the field to know which columns identify a row.
				if (field == null)
					throw new ArgumentNullException("field");

				distinctHash = new Hashtable();

				// Only CollectionField query should be affected
				ICollectionField cField = field.RootField as ICollectionField;
				// For a collection field the duplicate key is its owner id and item id columns for
				// the given culture; for any other field it is the ID column alone, paired with 0.
				if (cField != null) {
					columnID = cField.GetOwnerIdColumnName(fieldCulture);
					columnTypeID = cField.GetItemIdColumnName(fieldCulture);
					isCollectionField = true;
				}
				else
					isCollectionField = false;
			}
			else
				isCollectionField = false;

			// top 0 means read every row; otherwise reading stops once top rows are counted.
			using( IDataReader reader = command.ExecuteReader() ) {
				if (top == 0) {
					while( reader.Read() ) {
						int fieldCount = reader.FieldCount;
						// Rows with one column are added as the bare value and skip the duplicate
						// check.
						if (fieldCount > 1) {
							if (distinct) { // Another one piece of Distinct emulation
								long id = Convert.ToInt64(reader[columnID]);
								long typeid = isCollectionField ? Convert.ToInt64(reader[columnTypeID]) : 0;

								Int64Pair key = new Int64Pair(id, typeid);
								// A row whose id pair was already seen is skipped and not added to
								// the result.
								if (distinctHash.ContainsKey(key))
									continue;
								distinctHash.Add(key, null);
							}

							// Keys are the column names from the reader, in the order the columns
							// were selected.
							HybridDictionary row = new HybridDictionary(fieldCount);
							for (int i = 0; i < fieldCount; i++)
								row.Add(reader.GetName(i), reader.GetValue(i));
							ResultSet.Add(row);
						}
						else
							ResultSet.Add(reader[0]);
					}
				}
				else {
					long wantedRecords = top;
					while( reader.Read() && wantedRecords > 0 ) {
						int fieldCount = reader.FieldCount;
						if (fieldCount > 1) {
							if (distinct) { // Another bit of Distinct emulation
								long id = Convert.ToInt64(reader[columnID]);
								long typeid = isCollectionField ? Convert.ToInt64(reader[columnTypeID]) : 0;

								Int64Pair key = new Int64Pair(id, typeid);
								if (distinctHash.ContainsKey(key))
									continue;
								distinctHash.Add(key, null);

								// Only rows actually kept count toward the top limit, so skipped
								// duplicates do not use it up.
								wantedRecords--;
							}
							else
								wantedRecords--;

							HybridDictionary row = new HybridDictionary(fieldCount);
							for (int i = 0; i < fieldCount; i++)
								row.Add(reader.GetName(i), reader.GetValue(i));
							ResultSet.Add(row);
						}
						else {
							ResultSet.Add(reader[0]);
							wantedRecords--;
						}
					}
				}
				reader.Close();
			}

			return ResultSet;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="command">The command.</param>
		public override IDataReader ExecuteReader(IDbCommand command)
		{
			// Plain pass-through: the caller owns the reader and must close it.
			return command.ExecuteReader();
		}

		/// <summary>
		/// Executes the scalar query.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>Query's result.</returns>
		public override object ExecuteScalar(IDbCommand command)
		{
			return command.ExecuteScalar();
		}

		/// <summary>
		/// Executes a non-returnable query.
		/// </summary>
		/// <param name="command">The command.</param>
		public override void ExecuteNonQuery(IDbCommand command)
		{
			command.ExecuteNonQuery();
		}

		// Some additional types

		struct Int64Pair
		{
			/// <summary>
			/// Key for the duplicate check: two ids compared as a value pair.
			/// </summary>
			public long First;
			public long Second;

			public override int GetHashCode()
			{
				// Adds the two hashes, so (a, b) and (b, a) share a hash code; Equals still tells
				// them apart.
				return First.GetHashCode() + Second.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				// Only another boxed Int64Pair with both parts equal counts as equal.
				if (obj == null)
					return false;
				if (!(obj is Int64Pair))
					return false;
				Int64Pair other = (Int64Pair)obj;
				if (First == other.First && Second == other.Second)
					return true;
				return false;
			}

			public static bool operator == (Int64Pair a, Int64Pair b)
			{
				return (a.First == b.First && a.Second == b.Second);
			}
			
			public static bool operator != (Int64Pair a, Int64Pair b)
			{
				return (a.First != b.First || a.Second != b.Second);
			}

			public Int64Pair(long first, long second)
			{
				First = first;
				Second = second;
			}
		}
	}
}

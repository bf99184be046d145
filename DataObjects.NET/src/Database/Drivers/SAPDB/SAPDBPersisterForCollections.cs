/*
 * Stores and reads SAP DB collection rows over ODBC, where each row is keyed by an owner-ID column
 * and an item-ID column. It supports counts, min/max, range loads, inserts, updates and deletes.
 * Most methods reset the shared text builder, clear the single reused OdbcCommand, add positional
 * ? parameters in the same order as their placeholders, and run it. Range loads hand the command
 * to ExecuteAndFetchItems, which turns each row into a bare value or a name-to-value dictionary.
 * Write methods first flush the persister's delayed savepoints, and single-row writes treat any
 * affected-row count other than one as a conflict. Identity-style inserts read the next value of a
 * per-table sequence before inserting, while BuildQueryCommandText only returns query text for the
 * caller to run.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using DataObjects.NET;
using DataObjects.NET.Model;
using DataObjects.NET.NodeModel;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Server;
using DataObjects.NET.Exceptions;
using DataObjects.NET.FullText;
using DataObjects.NET.Collections;

namespace DataObjects.NET.Database.Drivers.SAPDB
{
	/// <summary>
	/// Provides collection access for SAP DB database platform.
	/// Derived from PersisterForCollections.
	/// </summary>
	public class SAPDBPersisterForCollections : PersisterForCollections
	{
		/// <summary>
		/// One command is shared by every method of this instance and is created once in the
		/// constructor. Each call replaces its text and parameters, so what one call builds does
		/// not survive the next.
		/// </summary>
		private OdbcCommand cmd;
		/// <summary>
		/// Reusable SQL text buffer; each method that builds text resets it by setting Length to 0
		/// instead of allocating a new builder.
		/// </summary>
		private StringBuilder sbCmd = new StringBuilder(256);
		/// <summary>
		/// Driver helper used to map a column's SqlType to the DbType of the ODBC parameter
		/// carrying that column's value.
		/// </summary>
		private Utils utils;

		/// <summary>
		/// See <see cref="IPersisterForCollections.SetCommandTimeout"/>
		/// </summary>
		public override void SetCommandTimeout(int commandTimeout)
		{
			EnsureCommandValid(cmd);
			cmd.CommandTimeout = commandTimeout;
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.SetTransaction"/>
		/// </summary>
		public override void SetTransaction(IDbTransaction transaction)
		{
			EnsureCommandValid(cmd);
			// The cast requires an ODBC transaction; any other IDbTransaction implementation
			// throws InvalidCastException here.
			cmd.Transaction = (OdbcTransaction)transaction;
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.Count"/>
		/// </summary>
		public override int Count(ISchemaNode table, string ownerIdColumn, long ownerId)
		{
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();

			// Table and column names are spliced into the text inside double quotes, while the
			// owner ID goes through the positional ? parameter added below.
			cmd.CommandText = "Select count(*) from " + table.FullQuotedName + " where \"" +
				ownerIdColumn + "\"=?";

			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = ownerId;
			cmd.Parameters.Add(param);

			// count(*) yields exactly one row, so ExecuteScalar returns its value; Convert narrows
			// it to int.
			return Convert.ToInt32(cmd.ExecuteScalar());
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.Min"/>
		/// </summary>
		public override long Min(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId)
		{
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			cmd.CommandText =
				"Select min(\"" + itemIdColumn + "\") from " + table.FullQuotedName +
				" where \"" + ownerIdColumn +"\"=?";
	
			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = ownerId;
			cmd.Parameters.Add(param);
		
			object result = cmd.ExecuteScalar();
			// An aggregate over no matching rows returns NULL, which arrives as DBNull, and -1
			// then tells the caller the collection is empty. Max below uses the same convention.
			if (result is DBNull) 
				return -1L;
			else 
				return Convert.ToInt64(result);
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.Max"/>
		/// </summary>
		public override long Max(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId)
		{
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			cmd.CommandText =
				"Select max(\"" + itemIdColumn + "\") from " + table.FullQuotedName +
				" where \"" + ownerIdColumn +"\"=?";
	
			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = ownerId;
			cmd.Parameters.Add(param);
		
			object result = cmd.ExecuteScalar();
			if (result is DBNull) 
				return -1L;
			else 
				return Convert.ToInt64(result);
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.LoadRange(ISchemaNode,string,string,long,long,RangeType,long)"/>
		/// </summary>
		public override ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, 
			long ownerId, long itemId, RangeType rangeType, long length)
		{
			// Passing null for columns selects only the item-ID column, so each result row is a
			// bare item ID.
			return LoadRange(table, ownerIdColumn, itemIdColumn, ownerId, itemId, rangeType, length, null);
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.LoadRange(ISchemaNode,string,string,long,long,RangeType,long,ArrayList)"/>
		/// </summary>
		public override ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, 
			long ownerId, long itemId, RangeType rangeType, long length, ArrayList columns)
		{
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			sbCmd.Length = 0;

			sbCmd.Append("Select ");
			// The item-ID column always comes first. With no extra columns ExecuteAndFetchItems
			// returns plain IDs; with extra columns every row becomes a dictionary.
			sbCmd.Append("\"" + itemIdColumn + "\"");
			if (columns != null && columns.Count > 0)
			{
				foreach (string s in columns)
				{
					sbCmd.Append(", \"" + s + "\"");
				}
			}

			sbCmd.Append(" from " + table.FullQuotedName +
						" where \"" + ownerIdColumn + "\"=? " +
						"and \"" + itemIdColumn + "\"");

			// Ascending order for Greater and descending order for Less put the rows nearest to
			// itemId first, so the length limit keeps the closest ones. For example, items 1..10
			// with itemId 5, Less and length 2 give 4 then 3. Equal adds no ordering.
			switch(rangeType)
			{
				case RangeType.Equal:
					sbCmd.Append("=?");
					break;
				case RangeType.Greater:
					sbCmd.Append(">?  order by \"" + itemIdColumn + "\" asc");
					break;
				case RangeType.GreaterOrEqual:
					sbCmd.Append(">=? order by \"" + itemIdColumn + "\" asc");
					break;
				case RangeType.Less:
					sbCmd.Append("<?  order by \"" + itemIdColumn + "\" desc");
					break;
				case RangeType.LessOrEqual:
					sbCmd.Append("<=? order by \"" + itemIdColumn + "\" desc");
					break;
			}

			// Parameters are added in the same order as the two ? marks: owner ID first, then item
			// ID.
			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = ownerId;
			cmd.Parameters.Add(param);
			param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = itemId;
			cmd.Parameters.Add(param);	

			cmd.CommandText = sbCmd.ToString();
			// length is passed as top, so 0 here means no row limit.
			return ExecuteAndFetchItems(cmd, length);
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.LoadRange(ISchemaNode,string,string,long[],ArrayList)"/>
		/// </summary>
		public override ArrayList LoadRange(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long[] ownerIDs, ArrayList columns)
		{
			// This overload builds its text before calling EnsureCommandValid and binds no
			// parameters: the owner IDs are written into the text as numeric literals.
			sbCmd.Length = 0;

			sbCmd.Append("Select ");
			string ownerAndItemIdColumnsQuoted = "\"" + ownerIdColumn + "\", \"" + itemIdColumn + "\"";
			sbCmd.Append(ownerAndItemIdColumnsQuoted);

			// columns may be null, in which case only the owner and item ID columns are selected.
			int count = columns != null ? columns.Count : 0;
			for (int i = 0; i < count; i++)
			{
				sbCmd.Append(", \"" + (columns[i] as string) + "\"");
			}

			sbCmd.Append(" from " + table.FullQuotedName + 
					" where \"" + ownerIdColumn + "\" in (");

			for (int i = 0, l = ownerIDs.Length; i < l; i++) 
			{
				// A zero ID ends the list, so the slots after it are ignored; for example, {5, 7,
				// 0, 9} yields "in (5, 7)".
				if (ownerIDs[i] == 0) 
					break;

				if (i != 0)
					sbCmd.Append(", ");
				sbCmd.Append(ownerIDs[i].ToString());
			}
			// Ordering by owner and then item keeps each owner's rows together in item order.
			// Every row has at least two columns, so ExecuteAndFetchItems returns one dictionary
			// per row.
			sbCmd.Append(") order by " + ownerAndItemIdColumnsQuoted);

			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			cmd.CommandText = sbCmd.ToString();
			// top 0 fetches all matching rows.
			return ExecuteAndFetchItems(cmd, 0);
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.LoadRange(ISchemaNode,ArrayList,ArrayList)"/>
		/// </summary>
		public override ArrayList LoadRange(ISchemaNode table, ArrayList searchCriteria, ArrayList columns)
		{
			if (searchCriteria == null)
				throw new ArgumentNullException("searchCriteria");
			if (columns == null)
				throw new ArgumentNullException("columns");

			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			sbCmd.Length = 0;

			sbCmd.Append("Select ");

			for (int i = 0, l = columns.Count; i < l; i++) 
			{
				sbCmd.Append("\"" + (columns[i] as string) + "\",");
			}
			// Drops the trailing comma left by the loop above.
			sbCmd.Length = sbCmd.Length - 1;

			sbCmd.Append(" from " + table.FullQuotedName + " where");
			
			for (int i = 0, l = searchCriteria.Count; i < l; i++) 
			{
				ColumnValue cv = (ColumnValue)searchCriteria[i];
				// A null value is matched with "is null" and adds no parameter, so the parameter
				// list stays aligned with the ? marks actually written.
				if (cv.Value != null)
				{
					sbCmd.Append(" \"" + cv.Column.Name+ "\"=?");			

					OdbcParameter param = new OdbcParameter();
					param.DbType = utils.GetDbType(cv.Column.SqlType);
					param.Value = cv.Value;
					cmd.Parameters.Add(param);	
				}
				else
				{
					sbCmd.Append(" \"" + cv.Column.Name+ "\" is null");			
				}
				
				// Appends " and" after every criterion except the last; with three criteria it
				// follows the first and the second.
				if ((l-i)>1)
				{
					sbCmd.Append(" and");
				}
			}

			cmd.CommandText = sbCmd.ToString();
			// Result rows are dictionaries when columns holds more than one name, otherwise bare
			// values.
			return ExecuteAndFetchItems(cmd, 0);
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.Clear"/>
		/// </summary>
		public override void Clear(ISchemaNode table, string ownerIdColumn, long ownerId)
		{
			// Every write method in this class flushes the persister's delayed savepoints first,
			// before it touches the shared command.
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			cmd.CommandText = "Delete from " + table.FullQuotedName + " where \"" +
				ownerIdColumn + "\"=?";

			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = ownerId;
			cmd.Parameters.Add(param);

			// The number of deleted rows is not checked, so clearing an already empty collection
			// succeeds.
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.Add(ISchemaNode,string,string,long,long,ArrayList)"/>
		/// </summary>	
		public override void Add(ISchemaNode table, string ownerIdColumn, string itemIdColumn, 
			long ownerId, long itemId, ArrayList columnValues)
		{
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			sbCmd.Length = 0;

			sbCmd.Append("Insert into " + table.FullQuotedName + " (\"" +
				ownerIdColumn + "\", \"" + itemIdColumn + "\"");

			// columnValues may be null or empty, in which case only the two ID columns are
			// inserted.
			int count = columnValues != null ? columnValues.Count : 0;
			for (int i = 0; i < count; i++) 
			{
				sbCmd.Append(", \"" + (columnValues[i] as ColumnValue).Column.Name + "\"");
			}

			// Placeholders and parameters are appended in the same order as the column list: owner
			// ID, item ID, then one per extra column.
			sbCmd.Append(") values (?, ?");

			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = ownerId;
			cmd.Parameters.Add(param);
			param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = itemId;
			cmd.Parameters.Add(param);

			for (int i = 0; i < count; i++) 
			{
				ColumnValue columnValue = (ColumnValue)columnValues[i];
				sbCmd.Append(", ?");

				param = new OdbcParameter();
				// Extra column parameters get their DbType from the column's SqlType through
				// utils, unlike the BigInt ID parameters.
				param.DbType = utils.GetDbType(columnValue.Column.SqlType);
				param.Value = columnValue.Value;
				cmd.Parameters.Add(param);	
			}

			sbCmd.Append(")");
			cmd.CommandText = sbCmd.ToString();
			// Any result other than exactly one inserted row is reported as a concurrent-add
			// conflict.
			if (cmd.ExecuteNonQuery() != 1)
				throw new Exceptions.PersisterException(
					"Specified item is already added by another transaction.");
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.Add(ISchemaNode,string,string,long,ArrayList)"/>
		/// </summary>	
		public override long Add(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, ArrayList columnValues)
		{
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			// The item ID comes from a sequence whose name the SAP DB naming manager derives from
			// the table name and the item-ID column.
			string sequenceName = (Driver.NamingManager as SAPDBNamingManager).GetSequenceName(table.Name, itemIdColumn);

			// count(*) over the table makes the query return exactly one row, and ExecuteScalar
			// reads only its first column, the sequence's next value.
			cmd.CommandText = string.Format("Select \"{0}\".NEXTVAL, count(*) from {1}", sequenceName, table.FullQuotedName);
			long itemIdentity = Convert.ToInt64(cmd.ExecuteScalar());

			// A zero value is treated as a failed key fetch, and nothing is inserted.
			if (itemIdentity == 0)
				throw new Exceptions.PersisterException("Error on fetching item key (identity column).");
			
			// The same command object runs the second statement, so the parameters must be cleared
			// before the insert is built.
			cmd.Parameters.Clear();
			sbCmd.Length = 0;
			sbCmd.Append("Insert into ");
			sbCmd.Append(table.FullQuotedName);
			sbCmd.Append(" (\"");
			sbCmd.Append(ownerIdColumn);
			sbCmd.Append("\"");
			sbCmd.Append(", \"");
			sbCmd.Append(itemIdColumn);
			sbCmd.Append("\"");

			int count = columnValues != null ? columnValues.Count : 0;
			for (int i = 0; i < count; i++) 
			{
				sbCmd.Append(", \"");
				sbCmd.Append((columnValues[i] as ColumnValue).Column.Name);
				sbCmd.Append("\"");
			}

			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = ownerId;
			cmd.Parameters.Add(param);
			param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = itemIdentity;
			cmd.Parameters.Add(param);

			// The generated identity, not a caller-supplied ID, fills the item-ID placeholder; it
			// is also the method's return value.
			sbCmd.Append(") values (?, ?");

			for (int i = 0; i < count; i++) 
			{
				ColumnValue columnValue = (ColumnValue)columnValues[i];
				sbCmd.Append(", ?");

				param = new OdbcParameter();
				param.DbType = utils.GetDbType(columnValue.Column.SqlType);
				param.Value = columnValue.Value;
				cmd.Parameters.Add(param);	
			}

			sbCmd.Append(")");
			cmd.CommandText = sbCmd.ToString();
			if (cmd.ExecuteNonQuery() != 1)
				throw new Exceptions.PersisterException("Error on inserting the item.");

			return itemIdentity;			
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.Add(ISchemaNode,string,ArrayList)"/>
		/// </summary>	
		public override long Add(ISchemaNode table, string itemIdColumn, ArrayList columnValues)
		{
			// Checked before any database work: this overload has no owner-ID column, and it
			// rejects a null or empty column list.
			int count = columnValues != null ? columnValues.Count : 0;
			if (count == 0)
				throw new DataObjectsDotNetException("Internal error: Column values list is empty.");

			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			
			// Same sequence lookup as the owner-keyed Add: the next value plus count(*) to force a
			// single row.
			string sequenceName = (Driver.NamingManager as SAPDBNamingManager).GetSequenceName(table.Name, itemIdColumn);

			cmd.CommandText = string.Format("Select \"{0}\".NEXTVAL, count(*) from {1}", sequenceName, table.FullQuotedName);
			long itemIdentity = Convert.ToInt64(cmd.ExecuteScalar());
			if (itemIdentity == 0)
				throw new Exceptions.PersisterException("Error on fetching item key (identity column).");
			
			cmd.Parameters.Clear();
			sbCmd.Length = 0;
			sbCmd.Append("Insert into ");
			sbCmd.Append(table.FullQuotedName);
			sbCmd.Append(" (\"");
			sbCmd.Append(itemIdColumn);
			sbCmd.Append("\"");

			for (int i = 0; i < count; i++) 
			{
				sbCmd.Append(", \"");
				sbCmd.Append((columnValues[i] as ColumnValue).Column.Name);
				sbCmd.Append("\"");
			}

			// Only one ID placeholder is written here, for the generated identity, followed by one
			// per column value.
			sbCmd.Append(") values (?");

			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = itemIdentity;
			cmd.Parameters.Add(param);

			for (int i = 0; i < count; i++) 
			{
				ColumnValue columnValue = (ColumnValue)columnValues[i];
				sbCmd.Append(", ?");

				param = new OdbcParameter();
				param.DbType = utils.GetDbType(columnValue.Column.SqlType);
				param.Value = columnValue.Value;
				cmd.Parameters.Add(param);	
			}

			sbCmd.Append(")");
			cmd.CommandText = sbCmd.ToString();
			if (cmd.ExecuteNonQuery() != 1)
				throw new Exceptions.PersisterException("Error on inserting the item.");

			return itemIdentity;			
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.Set"/>
		/// </summary>	
		public override void Set(ISchemaNode table, string ownerIdColumn, string itemIdColumn, 
			long ownerId, long itemId, ArrayList columnValues)
		{
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();

			sbCmd.Length = 0;
			// columnValues must not be null, since its Count is read directly below.
			sbCmd.Append("Update " + table.FullQuotedName  + " set ");

			for (int i = 0, l = columnValues.Count; i < l; i++) 
			{
				if (i > 0)
					sbCmd.Append(", ");
				
				ColumnValue cv = (ColumnValue)columnValues[i];
				sbCmd.Append("\"" + cv.Column.Name+ "\"=?");			

				OdbcParameter param = new OdbcParameter();
				param.DbType = utils.GetDbType(cv.Column.SqlType);
				param.Value = cv.Value;
				cmd.Parameters.Add(param);	
			}

			// The key placeholders come after the set placeholders, so the key parameters must be
			// added after the column parameters to keep the positional order.
			sbCmd.Append(" where \"" + ownerIdColumn + "\"=? and \"" +itemIdColumn+ "\"=?");

			OdbcParameter keyParam = new OdbcParameter();
			keyParam.OdbcType = OdbcType.BigInt;
			keyParam.Value = ownerId;
			cmd.Parameters.Add(keyParam);
			keyParam = new OdbcParameter();
			keyParam.OdbcType = OdbcType.BigInt;
			keyParam.Value = itemId;
			cmd.Parameters.Add(keyParam);
		
			cmd.CommandText = sbCmd.ToString();
			// Zero affected rows means the owner/item pair no longer exists, which is reported as
			// removal by another transaction.
			if (cmd.ExecuteNonQuery() != 1)
				throw new Exceptions.PersisterException(
					"Item is already removed by another transaction.");
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.Remove"/>
		/// </summary>
		public override void Remove(ISchemaNode table, string ownerIdColumn, string itemIdColumn, long ownerId, long itemId)
		{
			Persister.FlushDelayedSavepoints();
			EnsureCommandValid(cmd);
			cmd.Parameters.Clear();
			cmd.CommandText = "Delete from " + table.FullQuotedName + 
				" where \"" + ownerIdColumn + "\"=? and \"" +itemIdColumn+ "\"=?";

			OdbcParameter param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = ownerId;
			cmd.Parameters.Add(param);
			param = new OdbcParameter();
			param.OdbcType = OdbcType.BigInt;
			param.Value = itemId;
			cmd.Parameters.Add(param);

			// Same rule as Set: exactly one deleted row is expected.
			if (cmd.ExecuteNonQuery() != 1)
				throw new Exceptions.PersisterException(
					"Item is already removed by another transaction.");
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.BuildQueryCommandText"/>
		/// </summary>
		public override string BuildQueryCommandText(bool forSubQuery, bool idOnly, ISchemaNode table, 
			string aliasName, string ownerIdColumn, string itemIdColumn, 
			QueryOptions options, long top, string sqlJoin, 
			string sqlCondition, FtsCondition ftsCondition, 
			string sqlRestriction, string sqlOrderBy, ArrayList columns, out bool isDistinct)
		{
			// Any full-text condition is rejected before any text is built.
			if (ftsCondition != null)
				throw new InvalidSqlException("Full-text search condition can't be used with QueryResultType.Values option.");

			string tableReference = "\"" + aliasName + "\"";
			bool distinct = ((options & QueryOptions.Distinct) != 0);
			bool count = ((options & QueryOptions.Count) != 0);
			bool loadOnDemand = ((options & QueryOptions.LoadOnDemand) != 0);
			// Ordering only matters when rows are returned rather than a count.
			bool sortRequired = sqlOrderBy!="" && !count;

			// Distinct takes effect for counts, and for load-on-demand queries only when no sort
			// is needed. Distinct|LoadOnDemand with an empty sqlOrderBy gives true, and the same
			// options with an order-by give false. Distinct alone, without Count or LoadOnDemand,
			// also gives false. The caller receives the result through isDistinct.
			isDistinct = distinct && (count || (loadOnDemand && !sortRequired));

			string idColumnQuoted = tableReference + ".\"" + itemIdColumn + "\"";

			string ownerAndItemIdColumnsQuoted = tableReference + ".\"" + ownerIdColumn + "\", " + idColumnQuoted;
			string selectClause;
			if (count)
			{
				if (isDistinct)
					selectClause = "count(distinct *)";
				else
					selectClause = "count(*)";
			}
			else if (idOnly)
			{
				if (isDistinct)
					selectClause = "distinct " + idColumnQuoted;
				else
					selectClause = idColumnQuoted;
			}
			else
			{
				selectClause = ownerAndItemIdColumnsQuoted;
				// Extra columns are added only for plain, fully loaded results; distinct or
				// load-on-demand queries select just the two ID columns.
				if (!isDistinct && !loadOnDemand && columns != null && columns.Count > 0) 
					for (int i = 0, l = columns.Count; i < l; i++) 
						selectClause = selectClause + ", " + tableReference + ".\"" + (columns[i] as string) + "\"";
			}

			sbCmd.Length = 0;

			sbCmd.Append("Select ");
			// For counts the distinct keyword already sits inside count(...), so it is not
			// repeated after Select.
			if (isDistinct && !count)
				sbCmd.Append("distinct ");
			sbCmd.Append(selectClause + " from " + table.FullQuotedName + " " + tableReference);

			if (sqlJoin != "")
				sbCmd.Append("\n  " + sqlJoin);
			
			// Condition and restriction are each wrapped in parentheses, so an "or" inside either
			// cannot change how the "and" between them binds.
			if (sqlCondition != "")
			{
				if (sqlRestriction != "")
					sbCmd.Append("\n where (" + sqlCondition + ") and (" + sqlRestriction + ")");
				else
					sbCmd.Append("\n where (" + sqlCondition + ")");
			}
			else
			{
				if (sqlRestriction != "")
					sbCmd.Append("\n where (" + sqlRestriction + ")");
			}

			// Same test as sortRequired: no order by is emitted for count queries.
			if (sqlOrderBy != "" && (options & QueryOptions.Count) == 0)
				sbCmd.Append("\n order by " + sqlOrderBy);

			// Appends whatever platform hints SAPDBPersister derives from the same options.
			sbCmd.Append(SAPDBPersister.TranslateQueryOptionsToHints(options));
			
			// Only the text is returned; cmd is not modified by this method.
			return sbCmd.ToString();
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.ExecuteAndFetchItems"/>
		/// </summary>
		public override ArrayList ExecuteAndFetchItems(IDbCommand command, long top)
		{
			ArrayList result = new ArrayList();
			IDataReader dataReader = null;

			try 
			{
				dataReader = command.ExecuteReader();
				// top 0 means every row is read; any positive top caps the number of rows.
				if (top == 0)
				{
					while (dataReader.Read())
					{
						int localFieldCount = dataReader.FieldCount;
						// Multi-column rows become a name-to-value dictionary and single-column
						// rows add the bare value, so callers get either shape.
						// HybridDictionary.Add throws if a column name repeats within a row.
						if (localFieldCount > 1)
						{
							HybridDictionary fields = new HybridDictionary(localFieldCount);
							for (int i = 0; i < localFieldCount; i++)
							{
								fields.Add(dataReader.GetName(i), dataReader.GetValue(i));
							}
							result.Add(fields);
						}
						else
							result.Add(dataReader[0]);
					}
				}
				else
				{
					// Read runs before the counter test. With top 2, top goes 2→1→0 as two rows
					// are added; the third row is then read, 0 > 0 fails, and it is not added.
					while(dataReader.Read() && top-- > 0)
					{
						int localFieldCount = dataReader.FieldCount;
						if (localFieldCount > 1)
						{
							HybridDictionary fields = new HybridDictionary(localFieldCount);
							for (int i = 0; i < localFieldCount; i++)
							{
								fields.Add(dataReader.GetName(i), dataReader.GetValue(i));
							}
							result.Add(fields);
						}
						else
							result.Add(dataReader[0]);
					}
				}
			} 
			finally 
			{
				// The reader is closed whether or not reading throws.
				if (dataReader != null)						
					dataReader.Close();
			}
			return result;
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.ExecuteReader"/>
		/// </summary>
		public override IDataReader ExecuteReader(IDbCommand command)
		{
			return command.ExecuteReader();
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.ExecuteScalar"/>
		/// </summary>
		public override object ExecuteScalar(IDbCommand command)
		{
			return command.ExecuteScalar();
		}

		/// <summary>
		/// See <see cref="IPersisterForCollections.ExecuteNonQuery"/>
		/// </summary>
		public override void ExecuteNonQuery(IDbCommand command)
		{
			command.ExecuteNonQuery();
		}

		#region Constructors

		/// <summary>
		/// Creates a new instance of <see cref="SAPDBPersisterForCollections"/>.
		/// </summary>
		/// <param name="persister">Host of this object.</param>
		public SAPDBPersisterForCollections(Persister persister): base(persister)
		{
			// The cast assumes the driver creates ODBC commands; this command stays bound to the
			// persister's connection, since cmd is never reassigned.
			this.cmd = (OdbcCommand)this.Driver.CreateCommand(this.Connection);

			// Stored once and used for every column-value parameter built in this class.
			this.utils = this.Driver.Utils;
		}

		#endregion
	}
}

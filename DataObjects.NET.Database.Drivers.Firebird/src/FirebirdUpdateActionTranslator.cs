/*
 * Turns each schema-update action into an array of Firebird SQL statements that the caller runs in
 * order, quoting every identifier in double quotes. Table creation, column addition and removal,
 * and table drops also create or drop the generators behind auto-increment columns, naming them
 * through FirebirdNamingManager. A table change is done by copying the preserved columns into a
 * temporary table, recreating the table, copying the data back and then moving or dropping
 * generators. Init must run before UnregisterOldTypes, FlashFastLoadData, DatabaseFixupTableContent
 * and DatabaseAddView, because those read the quoted DataObject and SysTypes names that Init stores
 * in fields.
 */
using System;
using System.Text;
using System.Collections;

using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Database.Drivers;
using DataObjects.NET.Exceptions;
using DataObjects.NET.DatabaseModel.UpdateActions;
using DataObjects.NET.ObjectModel;
using Type = DataObjects.NET.ObjectModel.Type;

namespace DataObjects.NET.Database.Drivers.Firebird
{
	/// <summary>
	/// Represent IUpdateActionTranslator for Firebird database.
	/// </summary>
	public class FirebirdUpdateActionTranslator : UpdateActionTranslator 
	{
		/// <summary>
		/// Generator statement templates; {0} takes a name from
		/// FirebirdNamingManager.GetGeneratorName(table, column) and {1} the value the generator is
		/// set to.
		/// </summary>
		private const string CreateGeneratorTemplate = "Create generator \"{0}\"\n";
		private const string DropGeneratorTemplate = "Drop generator \"{0}\"\n";
		private const string SetGeneratorValueTemplate = "Set generator \"{0}\" to {1}\n";
				
		#region DatabaseXXX overloads	

		/// <summary>
		/// Translate DatabaseAddTableAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="DatabaseAddTableAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] DatabaseAddTable(DatabaseAddTableAction action)
		{
			ArrayList result = new ArrayList();
			Table table = action.Table;
			// Uses the table's own name and creates generators for auto-increment columns, unlike
			// the table-change path, which reuses this builder under other names.
			result.AddRange(DatabaseAddTableSqlText(table, table.Name));
			return (string[])result.ToArray(typeof(string));
		}

		/// <summary>
		/// Translate DatabaseFixupTableContentAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="DatabaseFixupTableContentAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] DatabaseFixupTableContent(DatabaseFixupTableContentAction action)
		{
			ArrayList result = new ArrayList();
			Table table = action.Table;
			Type type = table.RelatedType;
			// Interfaces and DataObject itself are skipped, so the result is empty for them and
			// for tables with no related type.
			if (type!=null && (!type.IsInterface) && (type.SourceType!=typeof(DataObject))) {
				// Membership in a type is read from the TypeID column of the DataObject table,
				// which holds one row per object.
				Table tableDataObject = type.Model.Types[typeof(DataObject)].RelatedTable;
				string declareTypes =
					tDataObject+"."+cTypeId+ " in (" + type.ID;
				// Without ShareDescendantTable, descendants store rows in this table too, so their
				// IDs join the list; a type with ID 5 and descendants 7 and 9 gives "TypeID" in
				// (5, 7, 9).
				if (!type.ShareDescendantTable) { 
					foreach (Type typ in type.Model.Types) { 
						if ((type!=typ)&&(type.IsAncestorOf(typ))) { 
							declareTypes = declareTypes + ", " + typ.ID;
						}
					}
				}
				declareTypes += ")";
				string tableId = QuoteDoubleIdentifier(table.Name, table.Columns["ID"].Name);
				// Removes rows with no matching DataObject row of the listed types; ID 0 is kept
				// because it is the null row that TableAddNullRow inserts.
				result.Add(
					"Delete from "+QuoteIdentifier(table.Name)+"\n"+
					"  where "+tableId+"<>0 and "+tableId+
					" not in (\n"+
					"  Select "+tDataObject+"."+cID+" from "+QuoteIdentifier(tableDataObject.Name) + " \n"+
					"    where " + declareTypes + ")"
				);
				// The left join with an "is null" test finds DataObject rows of the listed types
				// that lack a row here and inserts just their IDs, so the other columns take their
				// defaults.
				result.Add(
					"Insert into "+QuoteIdentifier(table.Name)+
					" ("+QuoteIdentifier(table.Columns["ID"].Name)+") \nSelect "+tDataObject+"."+cID+
					" from "+QuoteIdentifier(tableDataObject.Name)+" \n"+
					"  left join "+QuoteIdentifier(table.Name)+" on "+tDataObject+"."+cID+"="+tableId+" \n"+
					"  where ("+tableId+" is null) and ("+declareTypes+")"
				);
			}
			return (string[])result.ToArray(typeof(string));
		}

		/// <summary>
		/// Shorthand that always creates generators; only DatabaseChangeTable passes false, because
		/// it recreates tables whose generators already exist.
		/// </summary>
		private string[] DatabaseAddTableSqlText(Table table, string tableName)
		{
			return DatabaseAddTableSqlText(table, tableName, true);
		}

		/// <summary>
		/// Returns the Create table statement first, then any Create generator statements, then
		/// "commit retain"; tableName may differ from table.Name when building the temporary copy.
		/// </summary>
		private string[] DatabaseAddTableSqlText(Table table, string tableName, bool createGenerators)
		{
			// A table without columns cannot be created, so the update stops here with
			// DatabaseUpdateException.
			if (table.Columns.Count == 0)
				throw new DatabaseUpdateException(string.Format("New table \"{0}\" has empty Columns list.",table.Name));
			
			ArrayList result=new ArrayList();
			// Only the head of the statement is stored now; the column list is appended to
			// result[0] once every column is processed, so generator statements added meanwhile
			// stay after it.
			result.Add(string.Format("Create table {0} ", QuoteIdentifier(tableName)));
			string sqlText = "";

			for(int i=0; i<table.Columns.Count; i++)
			{
				Column column = table.Columns[i];
				// Each column is prefixed with ", "; the leading separator is cut off after the
				// loop.
				sqlText = sqlText + ", " + QuoteIdentifier(column.Name) + " ";
				string size;
				if (column.Size!=0)
				{
					// Size counts all digits, so the integer part is Size minus FractionalSize;
					// Size 18 with FractionalSize 4 gives "14,4" for Decimal and just "14" for
					// other types.
					size = (column.Size - column.FractionalSize).ToString();
					if ((column.FractionalSize!=0)&&(column.SqlType==SqlType.Decimal))
						size += "," + column.FractionalSize;
					// GetSqlTypeName returns a format string whose {0} receives the size text.
					sqlText += string.Format(Driver.Utils.GetSqlTypeName(column.SqlType), size);
				} 
				else 
				{
					sqlText += Driver.Utils.GetSqlTypeName(column.SqlType);
				}
				string columnDefault = GetColumnDefault(table.Columns[i]);
				// Auto-increment columns get no default and no collation here; their values come
				// from the generator.
				if (table.Columns[i].AutoIncrement) 
				{
					// The generator is named after tableName, not table.Name, so passing false for
					// the temporary copy avoids a generator tied to that temporary name.
					if (createGenerators) 
					{
						string generator = ((FirebirdNamingManager)Driver.NamingManager).GetGeneratorName(tableName,table.Columns[i].Name);
						result.Add(string.Format(CreateGeneratorTemplate, generator));
					}
					// Nullability of an auto-increment column is stated directly because the
					// default branch below is skipped for it.
					if(!table.Columns[i].Nullable)
						sqlText += " not null";
				} 
				else 
				{
					// A non-nullable column gets "not null" only when a default exists; with an
					// empty default it is left nullable, and a nullable column with a default gets
					// "default null".
					if (columnDefault!="") 
					{
						if (table.Columns[i].Nullable) 
						{
							sqlText += " default null";
						} 
						else 
						{
							sqlText = sqlText + " default " + columnDefault + " not null";
						}
					}
					SqlType sqlType = table.Columns[i].SqlType;
					// Char and VarChar (character set UNICODE_FSS) always use the UNICODE_FSS collation;
					// other string types use the column's own collation only when one is set.
					if( (sqlType == SqlType.Char || sqlType == SqlType.VarChar)) 
					{
						sqlText +=" collate UNICODE_FSS";
					} 
					else if (IsStringType(sqlType)&&(table.Columns[i].SqlCollation!=SqlCollation.None)) 
					{
						sqlText = sqlText + " collate " + Driver.Utils.GetSqlCollationName(table.Columns[i].SqlCollation);
					}
				}
			}
			// Drops the ", " before the first column; the Columns.Count check above guarantees the
			// string is not empty.
			sqlText = sqlText.Remove(0,2);
			result[0] = result[0] + " ( " + sqlText + " ) \n";

			// Commits the DDL while keeping the transaction context, so the later statements in
			// the same script can use the new table.
			result.Add("commit retain");
			return (string[])result.ToArray(typeof(string));
		}
		
		/// <summary>
		/// Translate DatabaseChangeTableAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="DatabaseChangeTableAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] DatabaseChangeTable(DatabaseChangeTableAction action)
		{
			ArrayList result = new ArrayList();

			string tableName = action.NewTable.Name;

			// Preserve data of the table
			string tempTableName = Driver.NamingManager.ShortenIdentifier("__tmp_" + tableName);

			// With no preserved columns the result is empty and nothing at all is changed.
			if (action.PreservedColumns.Keys.Count!=0) {
				// The temporary copy has the new table's layout and no generators of its own,
				// which is why the later drop uses the name-only overload.
				result.AddRange(DatabaseAddTableSqlText(action.NewTable, tempTableName, false));

				string preservedColumns="";
				string preservedColumnsOld="";
				// Image columns are left out of both column lists, so their data is not carried
				// over.
				foreach(Column column in action.PreservedColumns.Keys)
				{
					if (column.SqlType != SqlType.Image) {
						preservedColumns = preservedColumns + ", " + QuoteIdentifier(column.Name);
					}
				}
				preservedColumns = preservedColumns.Remove(0,2);

				// PreservedColumns maps each new column to its old one; iterating the same Keys
				// keeps this source list aligned with the target list built above.
				foreach(Column column in action.PreservedColumns.Keys)
				{
					Column columnOld = (Column)action.PreservedColumns[column];
					if (column.SqlType!=SqlType.Image) {
						string source=QuoteIdentifier(columnOld.Name);
						// When the old column is nullable and the new one is not, a null source
						// value is replaced by the value of T, the row with ID -1 inserted below.
						if (!column.Nullable && columnOld.Nullable) {
							source=string.Format("coalesce(S.{0}, T.{1})", source, QuoteIdentifier(column.Name));
						} else if (column.Nullable && !columnOld.Nullable && column.RelatedField is ReferenceField) {
							// For a reference column that was not nullable and now is, a stored 0
							// becomes null.
							source=string.Format("nullif(S.{0}, 0)",source);
						} else {
							source="S." + source;
						}
						preservedColumnsOld = preservedColumnsOld + ", " + source;
					}
				}
				preservedColumnsOld = preservedColumnsOld.Remove(0,2);

				// Row -1 receives only its ID, so its other columns take their declared defaults;
				// the copy joins every source row S with this single row T to read those values.
				string id = QuoteIdentifier(action.NewTable.Columns["ID"].Name);
				result.Add("Insert into " + QuoteIdentifier(tempTableName) + " (" + id + ") values(-1)");
				// The copy cross-joins the old table S with the one-row filter T."ID"=-1, so every
				// old row is inserted once.
				result.Add(
					"Insert into " + QuoteIdentifier(tempTableName)+" ("+preservedColumns+") "+
						"Select "+preservedColumnsOld+" from "+QuoteIdentifier(tableName)+" S, "+
						QuoteIdentifier(tempTableName)+
						" T where T." + id + "=-1\n"
					);

				// Delete table
				result.AddRange(DatabaseDeleteTableSqlText(action.OldTable, false));

				// Create table
				result.AddRange(DatabaseAddTableSqlText(action.NewTable, tableName, false));

				// Copies the preserved data back into the recreated table, leaving out the helper
				// row -1.
				result.Add(
					"Insert into "+QuoteIdentifier(tableName)+" ("+preservedColumns+") "+
						"Select "+preservedColumns+" from "+QuoteIdentifier(tempTableName)+" where " + id + "<>-1\n"
					);
			
				// Remove temporary table
				result.AddRange(DatabaseDeleteTableSqlText(tempTableName));

				// Correcting generators
				FirebirdNamingManager namingManager = Driver.NamingManager as FirebirdNamingManager;
				
				// The old table was dropped and the new one created without touching generators,
				// so they are fixed here from the old auto-increment columns.
				foreach(Column c in action.OldTable.Columns)
				{
					if(c.AutoIncrement)
					{
						// PreservedColumns maps new columns to old ones, so the new column is the key
						// whose value is c.
						Column column = null;
						foreach (DictionaryEntry entry in action.PreservedColumns)
							if (entry.Value==c) column = (Column) entry.Key;
						// An old auto-increment column absent from PreservedColumns lost its data,
						// so its generator is only dropped.
						if (column == null) 
						{
							string generator = namingManager.GetGeneratorName(action.OldTable.Name, c.Name);
							result.Add(
								string.Format(DropGeneratorTemplate, generator)
							);
						} 
						else if((action.OldTable.Name != action.NewTable.Name) ||
							(c.Name != column.Name))
						{
							// When the table or column name changed, the generator name changes
							// too, so a new generator is created and set to the old column's
							// LastGeneratedValue to keep handing out higher values; an unchanged
							// name keeps the existing generator.
							string generatorOld = namingManager.GetGeneratorName(action.OldTable.Name, c.Name);
							string generatorNew = namingManager.GetGeneratorName(action.NewTable.Name, column.Name);

							result.Add(
								string.Format(DropGeneratorTemplate, generatorOld)
							);

							result.Add(
								string.Format(CreateGeneratorTemplate, generatorNew)
							);

							result.Add(
								string.Format(SetGeneratorValueTemplate, generatorNew, c.LastGeneratedValue)
							);
						}
					}
				}
			}
			// Statement order matters: copy out, drop old, create new, copy back, drop temporary
			// table, then generators.
			return (string[])result.ToArray(typeof(string));
		}

		/// <summary>
		/// Translate DatabaseDeleteTableAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="DatabaseDeleteTableAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] DatabaseDeleteTable(DatabaseDeleteTableAction action)
		{
			// Dropping a table through this action also drops the generators of its auto-increment
			// columns.
			return DatabaseDeleteTableSqlText(action.Table);
		}

		/// <summary>
		/// Drops only the table; used for the temporary copy, which never had generators.
		/// </summary>
		private string[] DatabaseDeleteTableSqlText(string tableName)
		{
			return new string[] 
			{
				string.Format("Drop table {0}\n",QuoteIdentifier(tableName)),
				"Commit retain"
			};
		}

		private string[] DatabaseDeleteTableSqlText(Table table)
		{
			return DatabaseDeleteTableSqlText(table, true);
		}

		/// <summary>
		/// Generators are dropped after the table that used them; DatabaseChangeTable passes false
		/// to keep them for the recreated table.
		/// </summary>
		private string[] DatabaseDeleteTableSqlText(Table table, bool dropGenerators)
		{
			ArrayList result=new ArrayList();
			result.Add(string.Format("Drop table {0}\n",QuoteIdentifier(table.Name)));
			if (dropGenerators) {
				foreach(Column c in table.Columns)
				{
					if(c.AutoIncrement)
					{
						string generator = ((FirebirdNamingManager)Driver.NamingManager).GetGeneratorName(table.Name, c.Name);
						result.Add(
							string.Format(DropGeneratorTemplate, generator)
						);
					}
				}
			}	
			// "Commit retain" closes every table drop so that the following statements run against
			// the changed schema.
			result.Add("Commit retain");
			return (string[])result.ToArray(typeof(string));
		}
		
		/// <summary>
		/// Translate DatabaseRecycleTableAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="DatabaseRecycleTableAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] DatabaseRecycleTable(DatabaseRecycleTableAction action)
		{
			// The recycle text is always empty, so the result is an array holding one empty
			// string.
			string sql = DatabaseRecycleTableSqlText(action.Table);
			return new string[] {sql};
		}
		
		private string DatabaseRecycleTableSqlText(Table table)
		{
			return "";
		}

		/// <summary>
		/// Translate DatabaseAddViewAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="DatabaseAddViewAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] DatabaseAddView(DatabaseAddViewAction action)
		{
			// The view text is built as "(column names) as Select ...", and that text is placed
			// after "Create view" at the end.
			ViewColumnCollection viewColumns = action.View.Columns;
			string result = "";
			string joinOperator ="\n  inner join ";
			// With the RequireOuterJoin option, rows of the main table are kept even when a joined
			// table has no matching row.
			if ((action.View.Database.Domain.Configuration.DatabaseOptions & DomainDatabaseOptions.RequireOuterJoin)!=0)
				joinOperator ="\n  left outer join ";
			// A plain view reads from one main table plus joins, while a layered view combines one
			// Select per layer with Union.
			if (!action.View.IsLayered) {
				string declareTypes=null;
				// When the type shares its ancestor's table, rows of other types live there too,
				// so the view filters on the DataObject TypeID for the type and its descendants,
				// e.g. "TypeID" in (5, 7).
				if ((action.View.RelatedType!=null) && (action.View.RelatedType.ShareAncestorTable))
				{
					Type type = action.View.RelatedType;
					declareTypes =
						tDataObject+"."+cTypeId+ " in (" + type.ID;
					foreach (Type typ in type.Model.Types) { 
						if ((type!=typ)&&(type.IsAncestorOf(typ))) { 
							declareTypes = declareTypes + ", " + typ.ID;
						}
					}
					declareTypes += ")";
				}
				
				string cols="";
				string qualifiedCols="";
				for (int i=0; i<viewColumns.Count; i++) {
					cols = cols + ", "+QuoteIdentifier(viewColumns[i].Name);
					qualifiedCols = qualifiedCols + ", "+QuoteDoubleIdentifier(viewColumns[i].Column.Table.Name, viewColumns[i].Column.Name);
				}
				cols = cols.Remove(0,2);
				qualifiedCols = qualifiedCols.Remove(0,2);

				ArrayList viewTables = new ArrayList();
				Table viewRelatedTable=null;
				// The main table is the related type's table, or else the table of the first view
				// column.
				if (action.View.RelatedType!=null) {
					viewRelatedTable=action.View.RelatedType.RelatedTable;
				} else {
					viewRelatedTable=action.View.Columns[0].Column.Table;
				}

				// The view's column names come from the view columns, and the selected expressions
				// are qualified as "table"."column".
				result=string.Format("({0}) as Select {1} from {2}", cols, qualifiedCols, QuoteIdentifier(viewRelatedTable.Name));
				viewTables.Add(viewRelatedTable.Name);

				// The ID<>0 filter that hides null rows is added only when the main table and
				// every joined table have a null row.
				bool haveNullRow=viewRelatedTable.HasNullRow;
				// Each other table is joined once, on its ReferenceIdentity column matching the
				// main table's.
				for (int i=0; i<viewColumns.Count; i++) {
					if (viewRelatedTable.Name!=viewColumns[i].Column.Table.Name) {
						if (!viewTables.Contains(viewColumns[i].Column.Table.Name)) {
							result = result + joinOperator + QuoteIdentifier(viewColumns[i].Column.Table.Name)+
								" on " + QuoteDoubleIdentifier(viewRelatedTable.Name, GetTableIDColumn(viewRelatedTable).Name) +
								"="+QuoteDoubleIdentifier(viewColumns[i].Column.Table.Name, GetTableIDColumn(viewColumns[i].Column.Table).Name);
							haveNullRow &= viewColumns[i].Column.Table.HasNullRow;
							viewTables.Add(viewColumns[i].Column.Table.Name);
						}
					}
				}
				// Whichever filters apply are combined into a single where clause, with "and" when
				// both exist.
				if (haveNullRow) {
					result=result + "\n  where " + QuoteDoubleIdentifier(viewRelatedTable.Name, GetTableIDColumn(viewRelatedTable).Name) + "<>0";
					if (declareTypes!=null) {
						result += " and " + declareTypes;
					}
				} else if (declareTypes!=null) {
					result += "\n  where " + declareTypes;
				}
			} else {
				string prefix="";
				string cols="";
				string qualifiedCols="";
				// Each layer is built like a plain view, and its Select text is appended to result
				// after the prefix.
				foreach (ViewLayer layer in action.View.Layers) {
					string declareTypes=null;
					if ((layer.RelatedType!=null) && (layer.RelatedType.ShareAncestorTable))
					{
						Type type = layer.RelatedType;
						declareTypes =
							tDataObject+"."+cTypeId+ " in (" + type.ID;
						foreach (Type typ in type.Model.Types) { 
							if ((type!=typ)&&(type.IsAncestorOf(typ))) { 
								declareTypes = declareTypes + ", " + typ.ID;
							}
						}
						declareTypes += ")";
					}
					// cols is reset for every layer, so the view's column names come from the last
					// layer.
					cols="";
					qualifiedCols="";
					for (int i=0; i<layer.Count; i++) {
						cols = cols + ", "+QuoteIdentifier(layer[i].Name);
						qualifiedCols = qualifiedCols + ", "+QuoteDoubleIdentifier(layer[i].Column.Table.Name, layer[i].Column.Name);
					}
					cols = cols.Remove(0,2);
					qualifiedCols = qualifiedCols.Remove(0,2);

					ArrayList viewTables = new ArrayList();

					Table viewRelatedTable=null;
					// A layer must name its table; without one the view cannot be built and an
					// exception is thrown.
					if (layer.RelatedTable!=null) {
						viewRelatedTable=layer.RelatedTable;
					} else {
						throw new DataObjectsDotNetException("Internal error: layered view does not contain layer.RelatedTable.");
					}

					// prefix is empty for the first layer and "Union" afterwards, so the layers
					// form one union query.
					result+=string.Format("{0} Select {1} from {2} ", prefix, qualifiedCols, QuoteIdentifier(viewRelatedTable.Name) );
					viewTables.Add(viewRelatedTable.Name);

					bool haveNullRow=viewRelatedTable.HasNullRow;
					for (int i=0; i<layer.Count; i++) {
						if (!viewTables.Contains(layer[i].Column.Table.Name)) {
							result = result + joinOperator + QuoteIdentifier(layer[i].Column.Table.Name)+
								" on " + QuoteDoubleIdentifier(viewRelatedTable.Name, GetTableIDColumn(viewRelatedTable).Name) +
								"="+QuoteDoubleIdentifier(layer[i].Column.Table.Name, GetTableIDColumn(layer[i].Column.Table).Name);
							haveNullRow &= layer[i].Column.Table.HasNullRow;
							viewTables.Add(layer[i].Column.Table.Name);
						}
					}
					// The null row filter and the type filter follow the same rules as for the
					// plain view, applied per layer.
					if (haveNullRow) {
						result=result + "\n    where " + QuoteDoubleIdentifier(viewRelatedTable.Name, GetTableIDColumn(viewRelatedTable).Name) + "<>0";
						if (declareTypes!=null) {
							result += " and " + declareTypes;
						}
					} else if (declareTypes!=null) {
						result += "\n  where " + declareTypes;
					}
					// Set only after the first layer so that no leading Union is written.
					prefix="\n  Union ";
				} // foreach layer
				// Wraps the union with the column list taken from the last layer.
				result=string.Format("({0}) as {1}", cols, result);
			}
			// The result always holds exactly one statement.
			string sqlText = string.Format("Create view {0}\n  {1}", QuoteIdentifier(action.View.Name), result);
		
			return new string[] {sqlText};
		}
		
		/// <summary>
		/// Translate DatabaseDeleteViewAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="DatabaseDeleteViewAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] DatabaseDeleteView(DatabaseDeleteViewAction action)
		{
			string sqlText = "Drop view " + QuoteIdentifier(action.View.Name);
			return new string[] {sqlText};
		}
		#endregion

		#region TableXXX overloads		
		/// <summary>
		/// Translate TableAddColumnAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="TableAddColumnAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] TableAddColumn(TableAddColumnAction action)
		{
			ArrayList result = new ArrayList();

			// The Alter head is completed at the end; an auto-increment column's Create generator
			// goes into result first, so it runs after the Alter statement.
			result.Add(
				"Alter table " + QuoteIdentifier(action.Table.Name) + " add ");
			string columnText = QuoteIdentifier(action.Column.Name) + " ";
			string size;
			if (action.Column.Size!=0)
			{
				// Sizes follow the same rule as table creation: Size 10 with FractionalSize 2
				// gives "8,2" for Decimal.
				size = (action.Column.Size - action.Column.FractionalSize).ToString();
				if ((action.Column.FractionalSize!=0)&&(action.Column.SqlType==SqlType.Decimal))
					size += "," + action.Column.FractionalSize;
				columnText += string.Format(Driver.Utils.GetSqlTypeName(action.Column.SqlType), size);
			} 
			else 
			{
				columnText += Driver.Utils.GetSqlTypeName(action.Column.SqlType);
			}
			string columnDefault = GetColumnDefault(action.Column);
			// An auto-increment column gets a generator named after the table and column, and no
			// default.
			if (action.Column.AutoIncrement) 
			{
				string generator =
					((FirebirdNamingManager)Driver.NamingManager).GetGeneratorName(action.Table.Name, action.Column.Name);
				result.Add(string.Format(CreateGeneratorTemplate, generator));
				if (!action.Column.Nullable)
					columnText += " not Null";
			} 
			else 
			{
				// As in table creation, "not Null" appears only together with a default, and
				// nullable columns with a default get "default Null".
				if (columnDefault!="") 
				{
					if (action.Column.Nullable) 
					{
						columnText += " default Null";
					} 
					else 
					{
						columnText = columnText + " default " + columnDefault + " not Null";
					}
				}
				SqlType sqlType = action.Column.SqlType;
				if( (sqlType == SqlType.Char || sqlType == SqlType.VarChar)) 
				{
					columnText +=" collate UNICODE_FSS";
				} 
				else if (IsStringType(sqlType)&&(action.Column.SqlCollation!=SqlCollation.None)) 
				{
					columnText = columnText + " collate " + Driver.Utils.GetSqlCollationName(action.Column.SqlCollation);
				}
			}
			// The column definition follows "add".
			result[0] = result[0] + columnText + "\n";
			return (string[])result.ToArray(typeof(string));
		}

		/// <summary>
		/// Translate TableDeleteColumnAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="TableDeleteColumnAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] TableDeleteColumn(TableDeleteColumnAction action)
		{
			ArrayList result = new ArrayList();
			Column column = action.Column;
			Table table = action.Table;
		
			result.Add(
				String.Format("Alter table {0} drop {1}", QuoteIdentifier(table.Name), QuoteIdentifier(column.Name))
			);
			// The column's generator is dropped after the column itself.
			if(column.AutoIncrement)
			{
				string generator =
					((FirebirdNamingManager)Driver.NamingManager).GetGeneratorName(table.Name, column.Name);
				
				result.Add( string.Format( DropGeneratorTemplate, generator));
			}
			return (string[])result.ToArray(typeof(string));
		}


		/// <summary>
		/// Translate TableAddIndexAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="TableAddIndexAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] TableAddIndex(TableAddIndexAction action)
		{
			string result="";
			// A primary index becomes a primary key constraint named after the index; other
			// indexes become Create [unique] index.
			if (action.Index.Primary) 
			{
				result = result + "Alter table "+QuoteIdentifier(action.Table.Name)+
					" add constraint "+QuoteIdentifier(action.Index.Name)+
					" primary key (";
				// Columns[0] is written first with no separator, so an index needs at least one
				// column.
				result = result + " " + QuoteIdentifier(action.Index.Columns[0].Name) + " ";
				for(int i=1; i<action.Index.Columns.Count; i++)
				{
					result = result + ", " + QuoteIdentifier(action.Index.Columns[i].Name) + " ";
				}
				result +=") ";
			} 
			else 
			{
				// The same column list layout as the primary key: the first column, then ", "
				// before each further one.
				result = result + "Create "+ (action.Index.Unique ? "unique " : "")+"index "+
					QuoteIdentifier(action.Index.Name)+" on "+QuoteIdentifier(action.Table.Name)+" (";
				result = result + " " + QuoteIdentifier(action.Index.Columns[0].Name) + " ";
				for(int i=1; i<action.Index.Columns.Count; i++)
				{
					result = result + ", " + QuoteIdentifier(action.Index.Columns[i].Name) + " ";
				}
				result +=") ";
			}
			return new string[] {result}; 
		}

		/// <summary>
		/// Translate TableDeleteIndexAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="TableDeleteIndexAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] TableDeleteIndex(TableDeleteIndexAction action)
		{
			string result = null;
			// A primary index exists as a constraint, so it is removed with Alter table; other
			// indexes with Drop index.
			if (action.Index.Primary) 
			{
				result	= string.Format("Alter table {0} drop constraint {1}", QuoteIdentifier(action.Table.Name), QuoteIdentifier(action.Index.Name));
			} 
			else 
			{
				result = "Drop index " + QuoteIdentifier(action.Index.Name);
			}
			return new string[] {result};
		}

		/// <summary>
		/// Translate TableAddConstraintAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="TableAddConstraintAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] TableAddConstraint(TableAddConstraintAction action)
		{			
			// Only foreign keys are translated; any other constraint gives an empty array.
			ForeignKeyConstraint constr = action.Constraint as ForeignKeyConstraint;
			if (constr==null) {
				return new string[] {};
			} else {
				int constraintColumnsCount = constr.Columns.Count;
				string[] constraintColumns = new string[constraintColumnsCount];

				int pkConstraintColumnsCount = constr.PrimaryKeyConstraint.Columns.Count;
				string[] pkConstraintColumns = new string[pkConstraintColumnsCount];

				// Referenced columns come from the primary key constraint in its own order, and
				// the referencing columns from the foreign key, so the two lists pair up by
				// position.
				for(int j=0; j<pkConstraintColumnsCount; j++) {
					pkConstraintColumns[j] = 
						QuoteIdentifier(constr.PrimaryKeyConstraint.Columns[j].Name);
				}
				for(int j=0; j<constraintColumnsCount; j++) {
					constraintColumns[j] =
						QuoteIdentifier(constr.Columns[j].Name);
				}

				// The cascade flags choose cascade or "no action" independently for delete and
				// update.
				return new string[] {
										string.Format(
											"Alter table {0} add constraint {1} foreign key ({2}) references {3} ({4}) on delete {5} on update {6}",
											FirebirdUpdateActionTranslator.QuoteIdentifier(action.Table.Name),
											FirebirdUpdateActionTranslator.QuoteIdentifier(constr.Name),
											string.Join(", ", constraintColumns),
											FirebirdUpdateActionTranslator.QuoteIdentifier(constr.PrimaryKeyConstraint.Table.Name),
											string.Join(", ", pkConstraintColumns),
											constr.OnDeleteCascade ? "cascade" : "no action",
											constr.OnUpdateCascade ? "cascade" : "no action"
											)
									};
			}
		}

		/// <summary>
		/// Translate TableDeleteConstraintAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="TableDeleteConstraintAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] TableDeleteConstraint(TableDeleteConstraintAction action)
		{			
			ForeignKeyConstraint constr = action.Constraint as ForeignKeyConstraint;
			if (constr==null) {
				return new string[] {};
			} else {
				return new string[] {
										string.Format(
											"Alter table {0} drop constraint {1}",
											FirebirdUpdateActionTranslator.QuoteIdentifier(action.Table.Name),
											FirebirdUpdateActionTranslator.QuoteIdentifier(constr.Name)
											)
									};
			}
		}
		#endregion

		#region TableXXXNullRow overloads		

		/// <summary>
		/// Translate TableAddNullRowAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="TableAddNullRowAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] TableAddNullRow(TableAddNullRowAction action)
		{
			// The null row is the row with ID 0, which the fixup and view filters treat as a
			// placeholder and skip.
			string sqlText = string.Format("Insert into {0} ({1}) values (0)", QuoteIdentifier(action.Table.Name), QuoteIdentifier(action.Table.Columns["ID"].Name));
			return new string[] {sqlText};

		}

		/// <summary>
		/// Translate TableDeleteNullRowAction action.
		/// </summary>
		/// <param name="action">Instance of <see cref="TableDeleteNullRowAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] TableDeleteNullRow(TableDeleteNullRowAction action)
		{
			// Removes only the ID 0 row.
			string sqlText = string.Format("Delete from {0} where {1}=0", QuoteIdentifier(action.Table.Name), QuoteIdentifier(action.Table.Columns["ID"].Name));
			return new string[] {sqlText};
		}		
#endregion

		#region RegisterNewTypes overloads
		/// <summary>
		/// Translate RegisterNewTypes action.
		/// </summary>
		/// <param name="action">Instance of <see cref="RegisterNewTypesAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] RegisterNewTypes(RegisterNewTypesAction action)
		{
			ArrayList scripts = new ArrayList();
			// The first and second columns of the SysTypes table are taken as the type ID and the
			// type name.
			Table tableSysTypes = Driver.Domain.DatabaseModel.SysTypesTable;
			string typeIdColumn = tableSysTypes.Columns[0].Name;
			string typeNameColumn = tableSysTypes.Columns[1].Name;

			foreach(string typeName in action.TypeIDByName.Keys)
			{
				int typeId = (int) action.TypeIDByName[typeName];
				
				// Single quotes in a type name are doubled for the SQL literal, so A'B is written
				// as 'A''B'.
				scripts.Add("Insert into " + QuoteIdentifier(tableSysTypes.Name) +
					" (" + QuoteIdentifier(typeIdColumn) + ", " + QuoteIdentifier(typeNameColumn) + ") values (" +
					typeId.ToString() + ", '" + typeName.Replace("'", "''") + "')");
			}

			return (string[])scripts.ToArray(typeof(string));
		}

		/// <summary>
		/// Translate UnregisterOldTypes action.
		/// </summary>
		/// <param name="action">Instance of <see cref="UnregisterOldTypesAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] UnregisterOldTypes(UnregisterOldTypesAction action)
		{
			// An empty list would leave an empty "in ( )" list, so it is rejected with
			// DatabaseUpdateException.
			if (action.TypeIDByName.Count==0)
				throw new DatabaseUpdateException("Error unregistering SysTypes: UnregisterOldTypesAction has empty list of types.");

			ArrayList result = new ArrayList();
			
			// The temporary table stores the IDs of every object of the removed types, and it is
			// committed so that the statements below can use it.
			string tempTable = QuoteIdentifier("__temp_SysInfo");
			result.Add("Create table "+tempTable+" (\"ID\" INTEGER)");
			result.Add("Commit retain");

			// Builds the type ID list used below; IDs 3 and 8 give " (3, 8) ".
			string typeIdList = "";
			foreach (int typeId in action.TypeIDByName.Values) {
				typeIdList=typeIdList+", "+typeId;
			}
			typeIdList=typeIdList.Remove(0,2);
			typeIdList=" ("+typeIdList+") ";

			// Relies on the DataObject names cached by Init.
			result.Add(
				"Insert into " + tempTable +" Select distinct "+
					tDataObject+"."+cID+" as ID from "+tDataObject+" where "+tDataObject+"."+cTypeId+" in "+typeIdList
			);
			// In every non-system table, rows are deleted when a ReferenceIdentity column matches a
			// removed object's ID or a ReferenceTypeInfo column a removed type ID.
			foreach (Table table in Driver.Domain.DatabaseModel.Tables) {
				if (!table.IsSystemTable) {
					foreach(Column c in table.Columns) {
						if (
							(c.ContentDescription==ColumnContentDescription.ReferenceIdentity)||
							(c.ContentDescription==ColumnContentDescription.ReferenceTypeInfo)
							) {
							result.Add(
								"Delete from "+QuoteIdentifier(table.Name)+" where "+QuoteIdentifier(c.Name)+
								(c.ContentDescription==ColumnContentDescription.ReferenceTypeInfo ? " in "+typeIdList : " = Any(Select \"ID\" from "+tempTable+")")
							);
						}
					}
				}
			}
			// The SysTypes rows are deleted only after the object rows are gone.
			result.Add(
				"Delete from "+tSysTypes+" where "+cSysTypeID+" in "+typeIdList
			);
			// The temporary table is dropped as the last step.
			result.Add(
				"Drop table " + tempTable
			);
			return (string[])result.ToArray(typeof(string));
		}
		#endregion
		
		#region FlashFastLoadDataAction
		
		/// <summary>
		/// Translate FlashFastLoadData Action.
		/// </summary>
		/// <param name="action">Instance of <see cref="FlashFastLoadDataAction"/> class.</param>
		/// <returns>Text of database command.</returns>
		public override string[] FlashFastLoadData(FlashFastLoadDataAction action)
		{
			ArrayList result = new ArrayList();
			// Only non-system tables among the changed tables are handled.
			foreach(Table table in action.ChangedTables)
			{
				if (!table.IsSystemTable)
				{
					// Clears the FastLoadData column of DataObject rows whose ID appears in the
					// first primary key column of the changed table; the names come from Init.
					result.Add( 
						string.Format(
							"Update {0} set {1}=NULL where {2} in ( Select {3} from {4} )",
							tDataObject, cFastLoadData, cID, 
							QuoteIdentifier(table.Indexes.PrimaryIndex.Columns[0].Name),
							QuoteIdentifier(table.Name)
						)
					);
				}
			}
			return (string[])result.ToArray(typeof(string));
		}
		
		#endregion
		
		#region DatabaseUpdateProperties

		/// <summary>
		/// Not implemented action translation.
		/// </summary>
		/// <param name="action">Action to translate.</param>
		/// <returns>Translated text.</returns>
		public override string[] DatabaseUpdateProperties(DatabaseUpdatePropertiesAction action)
		{
			return new String[0];
		}

		#endregion

		#region DatabaseFullText
		/// <summary>
		/// Not implemented action translation.
		/// </summary>
		/// <param name="action">Action to translate.</param>
		/// <returns>Translated text.</returns>
		public override string[] DatabaseFullTextEnable(DatabaseFullTextEnableAction action)
		{
			return new String[0];
		}
		#endregion

		#region Static functions
		/// <summary>
		/// Wraps a name in double quotes, so Firebird keeps its case and special characters as
		/// given.
		/// </summary>
		private static string QuoteIdentifier(string s)
		{
			return (new StringBuilder()).Append("\"").Append(s).Append("\"").ToString();
		}

		/// <summary>
		/// Produces "table"."column" for column references that must name their table.
		/// </summary>
		private static string QuoteDoubleIdentifier(string table, string column)
		{
			return (new StringBuilder()).Append("\"").Append(table).Append("\".\"").Append(column).Append("\"").ToString();
		}

		/// <summary>
		/// Decides which column types accept a collation clause and a quoted enum default.
		/// </summary>
		private static bool IsStringType(SqlType sqlType)
		{
			return ( sqlType == SqlType.Char
				|| sqlType == SqlType.VarChar);
		}

		/// <summary>
		/// Uses the driver's default for the SQL type, except for enum fields, whose default is the
		/// enum's zero value.
		/// </summary>
		private string GetColumnDefault(Column c)
		{
			string sDefault = Driver.Utils.GetDefault(c.SqlType);
			if (c.RelatedField==null) {
				return sDefault;
			} else if (c.RelatedField is EnumField) {
				EnumField field = c.RelatedField as EnumField;
				System.Enum zeroValue = field.ZeroValue;
				if (IsStringType(c.SqlType)) {
					return Driver.Utils.QuoteString(zeroValue.ToString());
				} else {
					return System.Enum.Format(zeroValue.GetType(), zeroValue, "d");
				}
			}
			return sDefault;
		}

		/// <summary>
		/// The ID column is the first ReferenceIdentity column, and a table without one throws
		/// InvalidOperationException.
		/// </summary>
		private static Column GetTableIDColumn(Table t)
		{
			foreach (Column c in t.Columns) {
				if (c.ContentDescription==ColumnContentDescription.ReferenceIdentity) {
					return c;
				}
			}
			throw new System.InvalidOperationException(string.Format("Unable to find ID column for the table \"{0}\".",t.Name));
		}

		/// <summary>
		/// Maps the column culture's language to a fixed code string, with en-US and zh-CHT told
		/// apart from other cultures of the same language; any other language gives "0".
		/// </summary>
		private static string GetFtiLanguageID(Column c)
		{
			switch (c.Culture.Info.TwoLetterISOLanguageName)
			{
				case "en":
					if(c.Culture.Info.Name=="en-US")
						return "0x0409";
					return "0x0809";
				case  "de":
					return "0x0407";
				case "fr":
					return "0x040c";
				case "es":
					return "0x0c0a";
				case "it":
					return "0x0410";
				case "nl":
					return "0x0413";
				case "sv":
					return "0x041d";
				case "ja":
					return "0x0411";
				case "ko":
					return "0x0412";
				case "zh":
					if(c.Culture.Info.Name=="zh-CHT")
						return "0x0404";
					return "0x0804";
			}
			return "0";
		}
		#endregion
		
		/// <summary>
		/// Initialize the <see cref="FirebirdUpdateActionTranslator"/> instance.
		/// </summary>
		/// <param name="driver">Driver to work with.</param>
		public FirebirdUpdateActionTranslator(Driver driver) : base(driver)
		{}

		#region Standard names 

		/// <summary>
		/// The names below are quoted when Init runs and are null before it.
		/// </summary>
		private string tDataObject;

		private string cID;
		private string cTypeId;
		private string cVersionId;
		private string cPermissions;
		private string cFastLoadData;

		private string cAll;

		/// <summary>
		/// The SysTypes names are its table name and its first two columns, in the same order
		/// RegisterNewTypes reads them.
		/// </summary>
		private string tSysTypes;
		private string cSysTypeID;
		private string cSysTypeValue;

		/// <summary>
		/// Initialize the <see cref="FirebirdUpdateActionTranslator"/> instance.
		/// </summary>
		public override void Init()
		{
			// Reads the DataObject type's table and the columns mapped from its Key (ID, TypeID),
			// VersionID, Permissions and FastLoadData fields, so those fields must exist in the
			// object model.
			Type type = Driver.Domain.ObjectModel.Types[typeof(DataObject)];
			tDataObject = QuoteIdentifier(type.RelatedTable.Name);
			cID = QuoteIdentifier(((KeyField)type.Fields["Key"]).IdColumn.Name);
			cTypeId = QuoteIdentifier(((KeyField)type.Fields["Key"]).TypeIdColumn.Name);
			cVersionId = QuoteIdentifier(((PrimitiveField)type.Fields["VersionID"]).DatabaseRelationDescriptor.ColumnSets[0].Column.Name);
			cPermissions = QuoteIdentifier(((PrimitiveField)type.Fields["Permissions"]).DatabaseRelationDescriptor.ColumnSets[0].Column.Name);
			cFastLoadData = QuoteIdentifier(((PrimitiveField)type.Fields["FastLoadData"]).DatabaseRelationDescriptor.ColumnSets[0].Column.Name);
			cAll = cID+", "+cTypeId+", "+cVersionId+", "+cPermissions+", "+cFastLoadData;

			Table tableSysTypes = Driver.Domain.DatabaseModel.SysTypesTable;
			tSysTypes = QuoteIdentifier(tableSysTypes.Name);
			cSysTypeID = QuoteIdentifier(tableSysTypes.Columns[0].Name);
			cSysTypeValue = QuoteIdentifier(tableSysTypes.Columns[1].Name);
		}
		#endregion
	}
}

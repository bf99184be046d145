/*
 * Emits Oracle SQL statements as string arrays, one public method per schema-change action; each
 * builds its statements only from the action's model objects and a few shared helpers, and runs
 * nothing itself. Tables are created together with a "SEQ_" sequence, and a changed table is
 * rebuilt by copying rows through a temporary table. Identifiers are quoted, so names keep the
 * exact case given by the model. Init must run before UnregisterOldTypes and FlashFastLoadData,
 * which read the cached DataObject and SysTypes names. DatabaseAddTableSqlText sets the
 * autoincrement flag, and DatabaseAddSequenceSqlText reads it afterwards.
 */
using System;
using System.Collections;
using DataObjects.NET.DatabaseModel.UpdateActions;
using DataObjects.NET.ObjectModel;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;
using DataObjects.NET;
using Type = DataObjects.NET.ObjectModel.Type;

namespace DataObjects.NET.Database.Drivers.NativeOracle
{
    /// <summary>
    /// Driver update action translator for Oracle.
    /// </summary>
    public class OracleUpdateActionTranslator : UpdateActionTranslator
    {
        #region Fields

        /// <summary>
        /// Set by DatabaseAddTableSqlText when any column is AutoIncrement, then read by
        /// DatabaseAddSequenceSqlText, so the table text must be built before its sequence text.
        /// </summary>
        bool autoincrement;

        /// <summary>
        /// Quoted names of the DataObject table and its ID, TypeID, VersionID, Permissions and
        /// FastLoadData columns; they stay null until Init fills them.
        /// </summary>
        string tDataObject;
        string cID;
        string cTypeId;
        string cVersionId;
        string cPermissions;
        string cFastLoadData;
        string cAll;

        /// <summary>
        /// Quoted names of the SysTypes table and its first two columns, also filled by Init.
        /// </summary>
        string tSysTypes;
        string cSysTypeID;
        string cSysTypeValue;

        #endregion

        #region DatabaseAddTable() method

        /// <inheritdoc/>
        public override string[] DatabaseAddTable(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseAddTableAction action)
        {
            // Two commands in order: the create-table statement, then the sequence, whose
            // increment depends on the autoincrement flag set while building the first.
            ArrayList commands = new ArrayList();
            Table table = action.Table;

            commands.Add(DatabaseAddTableSqlText(table, table.Name));
            commands.Add(DatabaseAddSequenceSqlText(table.Name));


            return (string[])commands.ToArray(typeof(string));
        }

        #endregion

        #region DatabaseFixupTableContent() method

        /// <inheritdoc/>
        public override string[] DatabaseFixupTableContent(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseFixupTableContentAction action)
        {
            // Yields no commands for tables with no related type, for interfaces and for the
            // DataObject type itself.
            ArrayList commands = new ArrayList();
            Table table = action.Table;

            Type type = table.RelatedType;
            // Builds a TypeID filter on the DataObject table; for example, type ID 5 with
            // descendants 7 and 9 gives "...TypeID" in (5, 7, 9), but only 5 when
            // ShareDescendantTable is set.
            if ((type != null) && (!type.IsInterface) && (type.SourceType != typeof(DataObject)))
            {
                // Requiring some types
                Table tTypes = type.Model.Types[typeof(DataObject)].RelatedTable;

                string condition = QuoteDoubleIdentifier(tTypes.Name, "TypeID") + " in (" + type.ID;
                if (!type.ShareDescendantTable)
                {
                    foreach (Type t in type.Model.Types)
                    {
                        if (type != t && type.IsAncestorOf(t))
                            condition += ", " + t.ID;
                    }
                }
                condition += ")";

                // 1. Clean table
                commands.Add("Delete from " + QuoteIdentifier(table.Name) + "\n  where " + QuoteDoubleIdentifier(table.Name, "ID")
                    + "<>0 and " + QuoteDoubleIdentifier(table.Name, "ID") + " not in (\n  Select " + QuoteDoubleIdentifier(tTypes.Name, "ID")
                    + " from " + QuoteIdentifier(tTypes.Name) + "\n    where " + condition + ")");
                // 2. Add empty records
                commands.Add("Insert into " + QuoteIdentifier(table.Name) + " (" + QuoteIdentifier("ID") + ")\nSelect "
                    + QuoteDoubleIdentifier(tTypes.Name, "ID") + " from " + QuoteIdentifier(tTypes.Name) + "\n  left join " + QuoteIdentifier(table.Name)
                    + " on " + QuoteDoubleIdentifier(tTypes.Name, "ID") + "=" + QuoteDoubleIdentifier(table.Name, "ID")
                    + "\n  where (" + QuoteDoubleIdentifier(table.Name, "ID") + " is null) and (" + condition + ")");

            }
            return (string[])commands.ToArray(typeof(string));
        }

        #endregion

        #region Internal operations

        /// <summary>
        /// The table name is passed apart from the model table so that DatabaseChangeTable can
        /// create the new layout under a temporary name.
        /// </summary>
        private string DatabaseAddTableSqlText(Table table, string tableName)
        {
            autoincrement = false;

            string sql = "Create table " + QuoteIdentifier(tableName) + " ";

            // Rejecting an empty column list here also guarantees that the Remove(0, 2) below has
            // a leading ", " to strip.
            if (table.Columns.Count == 0)
            {
                throw new DatabaseUpdateException(string.Format("New table \"{0}\" has empty Columns list.", table.Name));
            }

            string columns = "";
            for (int i = 0; i < table.Columns.Count; i++)
            {
                Column column = table.Columns[i];

                // Describing all columns for create in "columns" variable
                columns += ", " + QuoteIdentifier(column.Name) + " " + Driver.Utils.GetSqlTypeName(column.SqlType);
                // A size suffix is added only for non-zero sizes and never for Double, Binary,
                // VarBinary or Image; a VarChar of size 100 gets " (100) " after its type name.
                if ((column.Size != 0)
                    && (column.SqlType != SqlType.Double)
                    && (column.SqlType != SqlType.Binary)
                    && (column.SqlType != SqlType.VarBinary)
                    && (column.SqlType != SqlType.Image))
                {
                    columns += " (" + column.Size.ToString();
                    columns += ") ";
                }

                // Nullable columns default to Null; the others take the default computed by
                // GetColumnDefault, which depends on the SQL type and on the related field.
                if (table.Columns[i].Nullable)
                {
                    columns += " default Null";
                }
                else
                {
                    columns += " default " + GetColumnDefault(table.Columns[i]);
                }

                // Not null
                if (table.Columns[i].SqlType == SqlType.Image
                    || table.Columns[i].SqlType == SqlType.AnsiText
                    || table.Columns[i].SqlType == SqlType.Text)
                {
                    if (!table.Columns[i].Nullable)
                        columns += " not Null";
                }
                else if (!table.Columns[i].Nullable)
                {
                    columns += " not Null";
                }
                else
                    columns += " Null";

                if (table.Columns[i].AutoIncrement)
                    autoincrement = true;
            }

            // Strips the ", " that precedes the first column definition.
            columns = columns.Remove(0, 2);  // First remove 2 char

            sql += " ( " + columns + " )";

            // default
            sql += " iniTrans 4";

            return sql;
        }

        /// <summary>
        /// Names the sequence "SEQ_" plus the table name, passed through ShortenIdentifier; without
        /// an autoincrement column it counts downward by 1.
        /// </summary>
        private string DatabaseAddSequenceSqlText(string tableName)
        {
            string sql = "Create sequence " + QuoteIdentifier(Driver.NamingManager.ShortenIdentifier("SEQ_" + tableName));
            if (!autoincrement)
                sql += " increment by -1";
            // Wraps the DDL in an anonymous PL/SQL block, so any error, such as an existing
            // sequence, is swallowed; QuoteString doubles the quotes of the embedded statement.
            sql = "Begin Execute immediate " + QuoteString(sql) + "; Exception When Others Then Commit; End;";
            // Ignore exceptions
            return sql;
        }
        #endregion

        #region DatabaseChangeTable() method

        /// <inheritdoc/>
        public override string[] DatabaseChangeTable(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseChangeTableAction action)
        {
            // Rebuilds the table: create it under a temporary name, copy the preserved columns,
            // drop the old table, rename the temporary table and, if the name changed, the
            // sequence.
            ArrayList commands = new ArrayList();

            string oldTableName = action.OldTable.Name;
            string newTableName = action.NewTable.Name;
            // The temporary name is "__tmp_" plus the new name, shortened in the same way as
            // sequence names.
            string tmpTableName = Driver.NamingManager.ShortenIdentifier("__tmp_" + newTableName);

            // Creating new table
            commands.Add(DatabaseAddTableSqlText(action.NewTable, tmpTableName));

            // Moving contents if there ary preserved columns
            if (action.PreservedColumns.Keys.Count != 0)
            {
                // Target column list of the copy; Timestamp columns are skipped here and in the
                // source list below, so both lists keep the same order and count.
                string columnsNew = "";

                foreach (Column column in action.PreservedColumns.Keys)
                {
                    if (column.SqlType != SqlType.Timestamp)
                        columnsNew += ", " + QuoteIdentifier(column.Name);
                }

                // At least one preserved column that is not a Timestamp must exist, or Remove on
                // the empty string throws.
                columnsNew = columnsNew.Remove(0, 2); // First remove 2 char

                // Do not allow nulls for New columns
                string columnsOld = "";
                foreach (Column columnOld in action.PreservedColumns.Keys)
                {
                    Column columnNew = (Column)action.PreservedColumns[columnOld];
                    if (columnOld.SqlType != SqlType.Timestamp)
                    {
                        string columnOldExpression = QuoteIdentifier(columnOld.Name);
                        string defaultValue = GetColumnDefault(columnNew);
                        // A column that becomes non-null maps NULLs to the new column's default
                        // through nvl; a reference column that becomes nullable maps 0, the
                        // null-row ID, to NULL.
                        if (columnOld.Nullable && !columnNew.Nullable)
                            columnOldExpression = string.Format("nvl({0},{1})", columnOldExpression, defaultValue);
                        else if (!columnOld.Nullable && columnNew.Nullable)
                        {
                            if (columnNew.RelatedField is ReferenceField)
                                columnOldExpression = string.Format("case when {0}=0 then null else {0} end", columnOldExpression);
                        }
                        columnsOld += ", " + columnOldExpression;
                    }
                }
                columnsOld = columnsOld.Remove(0, 2);
                commands.Add("Insert into " + QuoteIdentifier(tmpTableName) + " (" + columnsNew + ") Select " + columnsOld
                    + " from " + QuoteIdentifier(oldTableName));
            }

            // Dropping old table
            commands.Add(DatabaseDeleteTableSqlText(action.OldTable));

            // Renaming new table
            commands.Add("Rename " + QuoteIdentifier(tmpTableName) + " to " + QuoteIdentifier(newTableName));
            if (oldTableName != newTableName)
            {
                commands.Add("Rename " + QuoteIdentifier(Driver.NamingManager.ShortenIdentifier("SEQ_" + oldTableName))
                    + " to " + QuoteIdentifier(Driver.NamingManager.ShortenIdentifier("SEQ_" + newTableName)));
            }

            return (string[])commands.ToArray(typeof(string));
        }

        #endregion

        #region DatabaseDeleteTable() method

        /// <inheritdoc/>
        public override string[] DatabaseDeleteTable(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseDeleteTableAction action)
        {
            ArrayList commands = new ArrayList();

            // Cascade constraints removes foreign keys that reference the table, and the sequence
            // is then dropped inside a block that ignores errors.
            commands.Add(DatabaseDeleteTableSqlText(action.Table));
            commands.Add(DatabaseDeleteSequenceSqlText(action.Table.Name));

            return (string[])commands.ToArray(typeof(string));
        }
        private string DatabaseDeleteTableSqlText(Table table)
        {
            // Also reused by DatabaseChangeTable to drop the old table before the temporary one is
            // renamed.
            string sql = "Drop table " + QuoteIdentifier(table.Name) + " cascade constraints";
            return sql;
        }
        #endregion

        #region DatabaseRecycleTable() method

        /// <inheritdoc/>
        public override string[] DatabaseRecycleTable(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseRecycleTableAction action)
        {
            string sql = DatabaseRecycleTableSqlText(action.Table);
            return new string[] { sql };
        }

        /// <summary>
        /// Returns an empty string, which DatabaseRecycleTable hands back as its only command.
        /// </summary>
        private string DatabaseRecycleTableSqlText(Table table)
        {
            return "";
        }
        private string DatabaseDeleteSequenceSqlText(string tableName)
        {
            string sql = "Drop sequence " + QuoteIdentifier(Driver.NamingManager.ShortenIdentifier("SEQ_" + tableName));
            // Uses the same error-swallowing PL/SQL wrapper as sequence creation, so dropping a
            // missing sequence does not fail.
            sql = "Begin Execute immediate " + QuoteString(sql) + "; Exception When Others Then Commit; End;";
            return sql;
        }
        #endregion

        #region DatabaseAddView() method
        /// <inheritdoc/>
        public override string[] DatabaseAddView(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseAddViewAction action)
        {
            string sql = "";

            // Join type
            string joinType = "\n  inner join ";
            if ((action.View.Database.Domain.DatabaseOptions & DatabaseOptions.PreventInnerJoin) != 0)
                joinType = "\n  left outer join ";

            // Add create view sql
            // View is layered if it has Layers Defined
            if (!action.View.IsLayered)
            {
                // Sharing containes constraint for descendants
                string mainTableSharingCondition = null;
                // For a type stored in its ancestor's table, rows are limited by the DataObject
                // TypeID to the type and its descendants, built in the same way as in
                // DatabaseFixupTableContent.
                if ((action.View.RelatedType != null) && (action.View.RelatedType.ShareAncestorTable))
                {
                    Type type = action.View.RelatedType;
                    mainTableSharingCondition = QuoteDoubleIdentifier(type.Model.Types[typeof(DataObject)].RelatedTable.Name,
                        "TypeID") + " in (" + type.ID;
                    foreach (Type t in type.Model.Types)
                    {
                        if (type != t && type.IsAncestorOf(t))
                            mainTableSharingCondition += ", " + t.ID;
                    }
                    mainTableSharingCondition += ")";
                }


                ViewColumnCollection viewColumns = action.View.Columns;
                sql += "Select ";
                string columns = "";
                // Each column is selected as "Table"."Column" under its view name; the view needs
                // at least one column for Remove(0, 2) to succeed.
                for (int i = 0; i < viewColumns.Count; i++)
                    columns += ", " + QuoteDoubleIdentifier(viewColumns[i].Column.Table.Name, viewColumns[i].Column.Name) + " as " + QuoteIdentifier(viewColumns[i].Name);
                columns = columns.Remove(0, 2);
                ArrayList usedTables = new ArrayList();

                // The main table is the related type's table, or failing that the table of the
                // first view column.
                Table mainTable = null;
                if (action.View.RelatedType != null)
                {
                    mainTable = action.View.RelatedType.RelatedTable;
                }
                else
                {
                    mainTable = action.View.Columns[0].Column.Table;
                }

                sql += columns + " from " + QuoteIdentifier(mainTable.Name) + " ";
                usedTables.Add(mainTable.Name);

                bool innerAllowed = mainTable.HasNullRow;
                int j;
                // Each other table is joined once, ID column to ID column; usedTables stops a
                // table from being joined twice when several columns come from it.
                for (j = 0; j < viewColumns.Count; j++)
                {
                    if ((mainTable.Name != viewColumns[j].Column.Table.Name) && (!usedTables.Contains(viewColumns[j].Column.Table.Name)))
                    {
                        sql += joinType + QuoteIdentifier(viewColumns[j].Column.Table.Name) + " on " + QuoteDoubleIdentifier(mainTable.Name, GetTableIDColumn(mainTable).Name) + "="
                            + QuoteDoubleIdentifier(viewColumns[j].Column.Table.Name, GetTableIDColumn(viewColumns[j].Column.Table).Name);
                        innerAllowed &= viewColumns[j].Column.Table.HasNullRow;

                        usedTables.Add(viewColumns[j].Column.Table.Name);
                    }
                }
                // The ID<>0 filter, which hides the null rows, is added only when the main table
                // and every joined table have a null row; the sharing condition is added in either
                // case.
                if (innerAllowed)
                {
                    sql += "\n  where " + QuoteDoubleIdentifier(mainTable.Name, GetTableIDColumn(mainTable).Name) + "<>0";
                    if (mainTableSharingCondition != null)
                        sql += " and " + mainTableSharingCondition;
                }
                else if (mainTableSharingCondition != null)
                    sql += "\n  where " + mainTableSharingCondition;
            }
            else
            {
                string union = "";
                // Each layer becomes its own Select built like the non-layered case, and the
                // layers are joined with "Union all", which is set empty before the first layer.
                foreach (ViewLayer layer in action.View.Layers)
                {
                    // Sharing containes constraint for descendants
                    string mainTableSharingCondition = null;
                    if ((layer.RelatedType != null) && (layer.RelatedType.ShareAncestorTable))
                    {
                        Type type = layer.RelatedType;
                        mainTableSharingCondition = QuoteDoubleIdentifier(type.Model.Types[typeof(DataObject)].RelatedTable.Name,
                            "TypeID") + " in (" + type.ID;
                        foreach (Type t in type.Model.Types)
                        {
                            if (type != t && type.IsAncestorOf(t))
                                mainTableSharingCondition += ", " + t.ID;
                        }
                        mainTableSharingCondition += ")";
                    }

                    ViewLayer viewColumns = layer;
                    sql += union + "Select ";
                    string columns = "";
                    for (int i = 0; i < viewColumns.Count; i++)
                        columns += ", " + QuoteDoubleIdentifier(viewColumns[i].Column.Table.Name, viewColumns[i].Column.Name) + " as " + QuoteIdentifier(viewColumns[i].Name);
                    columns = columns.Remove(0, 2);
                    ArrayList usedTables = new ArrayList();

                    // Unlike the non-layered case, a layer must name its own main table; without
                    // one the method throws rather than falling back to a column's table.
                    Table mainTable = null;
                    if (layer.RelatedTable != null)
                    {
                        mainTable = layer.RelatedTable;
                    }
                    else
                    {
                        throw new DataObjectsDotNetException("Internal error: layered view does not contain layer.RelatedTable.");
                    }

                    sql += columns + " from " + QuoteIdentifier(mainTable.Name) + " ";
                    usedTables.Add(mainTable.Name);

                    bool innerAllowed = mainTable.HasNullRow;
                    int j;
                    for (j = 0; j < viewColumns.Count; j++)
                    {
                        if (!usedTables.Contains(viewColumns[j].Column.Table.Name))
                        {
                            sql += joinType + QuoteIdentifier(viewColumns[j].Column.Table.Name) + " on " + QuoteDoubleIdentifier(mainTable.Name, GetTableIDColumn(mainTable).Name) + "="
                                + QuoteDoubleIdentifier(viewColumns[j].Column.Table.Name, GetTableIDColumn(viewColumns[j].Column.Table).Name);
                            innerAllowed &= viewColumns[j].Column.Table.HasNullRow;

                            usedTables.Add(viewColumns[j].Column.Table.Name);
                        }
                    }
                    if (innerAllowed)
                    {
                        sql += "\n    where " + QuoteDoubleIdentifier(mainTable.Name, GetTableIDColumn(mainTable).Name) + "<>0";
                        if (mainTableSharingCondition != null)
                            sql += " and " + mainTableSharingCondition;
                    }
                    else if (mainTableSharingCondition != null)
                        sql += "\n  where " + mainTableSharingCondition;
                    union = "\n  Union all ";
                }
            }

            // The Selects assembled above are placed after "Create view ... as", giving one
            // command.
            string createViewSql = "Create view " + QuoteIdentifier(action.View.Name) + " as \n";
            createViewSql += "  " + sql;

            string[] commands = new string[] { createViewSql };
            return commands;
        }

        #endregion

        #region DatabaseDeleteView() method
        /// <inheritdoc/>
        public override string[] DatabaseDeleteView(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseDeleteViewAction action)
        {
            string dropViewSql = "Drop view " + QuoteIdentifier(action.View.Name);

            string[] commands = new string[] { dropViewSql };
            return commands;
        }

        #endregion

        #region TableAddColumn() method

        /// <inheritdoc/>
        public override string[] TableAddColumn(DataObjects.NET.DatabaseModel.UpdateActions.TableAddColumnAction action)
        {
            string sql = "";

            // Produces "Alter table T add ( definition )", using the same size, default and
            // nullability rules as DatabaseAddTableSqlText but without the autoincrement flag.
            sql += "Alter table " + QuoteIdentifier(action.Table.Name) + " add ";

            string columnDefinition = QuoteIdentifier(action.Column.Name) + " " + Driver.Utils.GetSqlTypeName(action.Column.SqlType);
            if ((action.Column.Size != 0)
                && (action.Column.SqlType != SqlType.Double)
                && (action.Column.SqlType != SqlType.Binary)
                && (action.Column.SqlType != SqlType.VarBinary)
                && (action.Column.SqlType != SqlType.Image))
            {
                columnDefinition += "(" + action.Column.Size.ToString();
                columnDefinition += ")";
            }

            if (action.Column.Nullable)
            {
                columnDefinition += " default Null";
            }
            else
            {
                columnDefinition += " default " + GetColumnDefault(action.Column);
            }

            // Not null
            if (action.Column.SqlType == SqlType.Image
                || action.Column.SqlType == SqlType.AnsiText
                || action.Column.SqlType == SqlType.Text)
            {
                if (!action.Column.Nullable)
                    columnDefinition += " not Null";
            }
            else if (!action.Column.Nullable)
            {
                columnDefinition += " not Null";
            }
            else
                columnDefinition += " Null";

            sql += "( " + columnDefinition + " )";

            string[] commands = new string[] { sql };
            return commands;
        }

        #endregion

        #region TableDeleteColumn() method

        /// <inheritdoc/>
        public override string[] TableDeleteColumn(DataObjects.NET.DatabaseModel.UpdateActions.TableDeleteColumnAction action)
        {
            // Cascade constraints also drops the constraints that involve the dropped column.
            string sql = "Alter table " + QuoteIdentifier(action.Table.Name) + " drop column " + QuoteIdentifier(action.Column.Name) + " cascade constraints";
            string[] commands = new string[] { sql };
            return commands;
        }

        #endregion

        #region TableAddIndex() method

        /// <inheritdoc/>
        public override string[] TableAddIndex(DataObjects.NET.DatabaseModel.UpdateActions.TableAddIndexAction action)
        {
            string sql = "";

            // Full-text indexes produce no commands in this driver.
            if (action.Index.FullText)
            {
                ArrayList emptyCommands = new ArrayList();
                return (string[])emptyCommands.ToArray(typeof(string));
            }

            // A primary index becomes a primary-key constraint inside "Alter table ... add ( ...
            // )"; other indexes become "Create [unique] index ... on table".
            if (action.Index.Primary)
            {
                sql = "Alter table " + QuoteIdentifier(action.Table.Name) + " add ( constraint " + QuoteIdentifier(action.Index.Name) + " primary key ";
            }
            else
            {
                sql = "Create";
                if (action.Index.Unique)
                    sql += " unique";

                sql += " index " + QuoteIdentifier(action.Index.Name) + " on " + QuoteIdentifier(action.Table.Name);
            }

            sql += " ( ";
            // The index must have at least one column, since Columns[0] is read without a check.
            sql += " " + QuoteIdentifier(action.Index.Columns[0].Name) + " ";
            int i;
            for (i = 1; i < action.Index.Columns.Count; i++)
                sql += ", " + QuoteIdentifier(action.Index.Columns[i].Name) + " ";
            sql += " )";

            // Closes the parenthesis opened by "add (" for the primary-key form.
            if (action.Index.Primary)
                sql += "  )";
            string[] commands = new string[] { sql };
            return commands;
        }

        #endregion

        #region TableDeleteIndex() method

        /// <inheritdoc/>
        public override string[] TableDeleteIndex(DataObjects.NET.DatabaseModel.UpdateActions.TableDeleteIndexAction action)
        {
            string sql = "";
            // Primary indexes are removed as table constraints, and other indexes by name alone
            // with Drop index.
            if (action.Index.Primary)
            {
                sql = "Alter table " + QuoteIdentifier(action.Table.Name) + " drop constraint " + QuoteIdentifier(action.Index.Name);
            }
            else
                sql = "Drop index " + QuoteIdentifier(action.Index.Name);
            string[] commands = new string[] { sql };
            return commands;
        }

        #endregion

        #region TableAddConstraint() method

        /// <inheritdoc/>
        public override string[] TableAddConstraint(DataObjects.NET.DatabaseModel.UpdateActions.TableAddConstraintAction action)
        {
            // Only foreign-key constraints are translated; other constraint types yield an empty
            // command list.
            ForeignKeyConstraint constraint = action.Constraint as ForeignKeyConstraint;
            if (constraint == null)
                return new string[0];

            string sql = "";

            string pkColumns = "";
            string fkColumns = "";
            bool first = true;

            // The referenced columns come from the target primary-key constraint, and the
            // referencing columns from this constraint, each joined by ", " with no leading
            // separator.
            foreach (Column pkColumn in constraint.PrimaryKeyConstraint.Columns)
            {
                if (!first)
                    pkColumns += ", ";
                pkColumns += QuoteIdentifier(pkColumn.Name);
                first = false;
            }

            first = true;
            foreach (Column fkColumn in constraint.Columns)
            {
                if (!first)
                    fkColumns += ", ";
                fkColumns += QuoteIdentifier(fkColumn.Name);
                first = false;
            }

            // An example result is Alter table "Orders" add constraint "FK1" foreign key
            // ("CustomerID") references "Customers" ("ID") on delete cascade, where the last
            // clause appears only when OnDeleteCascade is set.
            string sqlFormat = "Alter table {0} add constraint {1} foreign key ({2}) references {3} ({4}){5}";
            sql = string.Format(sqlFormat, QuoteIdentifier(action.Table.Name), QuoteIdentifier(constraint.Name), fkColumns, QuoteIdentifier(constraint.PrimaryKeyConstraint.Table.Name), pkColumns, constraint.OnDeleteCascade ? " on delete cascade" : "");

            string[] commands = new string[] { sql };
            return commands;
        }

        #endregion

        #region TableDeleteConstraint() method

        /// <inheritdoc/>
        public override string[] TableDeleteConstraint(DataObjects.NET.DatabaseModel.UpdateActions.TableDeleteConstraintAction action)
        {
            ForeignKeyConstraint constraint = action.Constraint as ForeignKeyConstraint;
            if (constraint == null)
                return new string[0];

            string sql = "";

            string sqlFormat = "Alter table {0} drop constraint {1}";
            sql = string.Format(sqlFormat, QuoteIdentifier(action.Table.Name), QuoteIdentifier(constraint.Name));

            string[] commands = new string[] { sql };
            return commands;
        }

        #endregion

        #region TableAddNullRow() method

        /// <inheritdoc/>
        public override string[] TableAddNullRow(DataObjects.NET.DatabaseModel.UpdateActions.TableAddNullRowAction action)
        {
            // The null row is the row whose ID is 0; the views' ID<>0 filter and the fixup delete
            // both rely on it.
            string sql = string.Format("Insert into {0} ({1}) values (0)", QuoteIdentifier(action.Table.Name), QuoteIdentifier("ID"));

            string[] commands = new string[] { sql };
            return commands;
        }

        #endregion

        #region TableDeleteNullRow() method

        /// <inheritdoc/>
        public override string[] TableDeleteNullRow(DataObjects.NET.DatabaseModel.UpdateActions.TableDeleteNullRowAction action)
        {
            string sql = string.Format("Delete from {0} where {1}=0", QuoteIdentifier(action.Table.Name), QuoteIdentifier("ID"));
            string[] commands = new string[] { sql };
            return commands;
        }

        #endregion

        #region RegisterNewTypes() method
        /// <inheritdoc/>
        public override string[] RegisterNewTypes(DataObjects.NET.DatabaseModel.UpdateActions.RegisterNewTypesAction action)
        {
            ArrayList commands = new ArrayList();

            // The SysTypes table's first column is taken as the type ID and its second as the type
            // name.
            Table table = Driver.Domain.DatabaseModel.SysTypesTable;
            string cTypeID = table.Columns[0].Name;
            string cTypeName = table.Columns[1].Name;

            // One insert per entry; the type name is embedded as a string literal with its single
            // quotes doubled.
            foreach (string typename in action.TypeIDByName.Keys)
            {
                int id = (int)action.TypeIDByName[typename];
                commands.Add("Insert into " + QuoteIdentifier(table.Name) + " (" + QuoteIdentifier(cTypeID) + ", "
                    + QuoteIdentifier(cTypeName) + ") values (" + id.ToString() + ", " + QuoteString(typename) + ")");
            }

            return (string[])commands.ToArray(typeof(string));
        }
        #endregion

        #region UnregisterOldTypes() method

        /// <inheritdoc/>
        public override string[] UnregisterOldTypes(DataObjects.NET.DatabaseModel.UpdateActions.UnregisterOldTypesAction action)
        {
            // An empty type list is rejected because the comma-joined ID list below would
            // otherwise be empty.
            if (action.TypeIDByName.Count == 0)
            {
                throw new DatabaseUpdateException("Error unregistering SysTypes: UnregisterOldTypesAction has empty list of types.");
            }
            ArrayList commands = new ArrayList();

            string tTempSysInfo = QuoteIdentifier("__temp_SysInfo");

            // A temporary table holds the IDs of the affected objects, so they stay known after
            // the DataObject rows themselves are deleted by the loop below.
            commands.Add("Create table " + tTempSysInfo + " (\"ID\" number(10))");

            string typeids = "";
            foreach (int typeid in action.TypeIDByName.Values)
                typeids += ", " + typeid.ToString();
            // Types 12 and 15 give " (12, 15) ", which is used both for the DataObject filter and
            // for the SysTypes delete.
            typeids = typeids.Remove(0, 2);
            typeids = " (" + typeids + ") ";
            commands.Add("Insert into " + tTempSysInfo + " Select distinct " + tDataObject + "." + cID + " as ID from " +
                tDataObject + " where " + tDataObject + "." + cTypeId + " in " + typeids);

            // Clean records with deleted types
            foreach (Table table in Driver.Domain.DatabaseModel.Tables)
                if (!table.IsSystemTable)
                {
                    foreach (Column column in table.Columns)
                    {
                        if (column.ContentDescription == ColumnContentDescription.DataObjectID ||
                            column.ContentDescription == ColumnContentDescription.Reference)
                        {
                            commands.Add("Delete from " + QuoteIdentifier(table.Name) + " where " +
                                QuoteIdentifier(column.Name) + " = Any(Select \"ID\" from " + tTempSysInfo + ")");
                        }
                    }
                }

            // The type entries are removed only after the object rows, and the temporary table is
            // dropped last.
            commands.Add("Delete from " + tSysTypes + " where " + cSysTypeID + " in " + typeids);
            commands.Add("Drop table " + tTempSysInfo + " cascade constraints");

            return (string[])commands.ToArray(typeof(string));
        }

        #endregion

        #region FlashFastLoadData() method

        /// <inheritdoc/>
        public override string[] FlashFastLoadData(DataObjects.NET.DatabaseModel.UpdateActions.FlashFastLoadDataAction action)
        {
            // Preparing
            string union = "";
            // Each changed non-system table adds "  Union Select <primary key> from <table>", so
            // the result covers all IDs in those tables.
            foreach (Table table in action.ChangedTables)
                if (!table.IsSystemTable)
                {
                    union += "  Union" + " Select " + QuoteIdentifier(table.Indexes.PrimaryIndex.Columns[0].Name) + " from " + QuoteIdentifier(table.Name) + "\n";
                }
            // No non-system tables changed means there is nothing to clear.
            if (union == "")
                return new string[0];
            // Removes the first 8 characters, the two spaces, "Union" and one space, so the list
            // starts with Select.
            union = "\n  " + union.Remove(0, 8);

            // Executing
            string[] result = new string[1];

            int i = 0;
            {
                // Clears the FastLoadData column of every DataObject row whose ID appears in the
                // union.
                result[i] = "Update " + tDataObject + " set " + cFastLoadData + "=NULL" + " where " + cID + " in (" + union + ")";
            }

            return result;
        }

        #endregion

        #region DatabaseUpdateProperties() method
        /// <inheritdoc/>
        public override string[] DatabaseUpdateProperties(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseUpdatePropertiesAction action)
        {
            return new string[0];
        }
        #endregion

        #region DatabaseFullTextEnable

        /// <inheritdoc/>
        public override string[] DatabaseFullTextEnable(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseFullTextEnableAction action)
        {
            return new string[0];
        }

        #endregion

        #region Supplementary methods

        /// <summary>
        /// Doubles each single quote and wraps the text in single quotes; O'Hara becomes 'O''Hara'.
        /// </summary>
        private static string QuoteString(string str)
        {
            return "'" + str.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Wraps the name in double quotes, so Oracle treats it as case-sensitive and matches it
        /// exactly.
        /// </summary>
        private static string QuoteIdentifier(string identifier)
        {
            return "\"" + identifier + "\"";
        }

        /// <summary>
        /// Produces "left"."right", which is used for table-qualified column names.
        /// </summary>
        private static string QuoteDoubleIdentifier(string left, string right)
        {
            return "\"" + left + "\".\"" + right + "\"";
        }

        /// <summary>
        /// Reports the ANSI and Unicode char, varchar and text types as string types;
        /// GetColumnDefault uses this to decide how to write a default.
        /// </summary>
        private static bool IsStringType(SqlType sqlType)
        {
            switch (sqlType)
            {
                case SqlType.AnsiChar:
                case SqlType.AnsiVarChar:
                case SqlType.AnsiText:
                case SqlType.Char:
                case SqlType.VarChar:
                case SqlType.Text:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// The base default comes from the SQL type; a related field can then replace it.
        /// </summary>
        private string GetColumnDefault(Column c)
        {
            string def = Driver.Utils.GetDefault(c.SqlType);
            if (c.RelatedField == null)
                return def;
            // An enum field defaults to its ZeroValue, written as the quoted member name in a
            // string column and as its numeric value otherwise.
            if (c.RelatedField is EnumField)
            {
                EnumField field = c.RelatedField as EnumField;
                Enum val = field.ZeroValue;
                if (IsStringType(c.SqlType))
                    return Driver.Utils.QuoteString(val.ToString());
                return Enum.Format(val.GetType(), val, "d");
            }
            else
            {
                // DateTime and Guid fields stored in string columns get fixed literal defaults
                // instead of the type's default.
                if (IsStringType(c.SqlType))
                {
                    if (c.RelatedField is DateTimeField)
                        def = "'1800-01-01 00:00:00'";
                    else if (c.RelatedField is GuidField)
                        def = "'00000000-0000-0000-0000-000000000000'";
                }
            }
            return def;
        }

        /// <summary>
        /// Returns the first column whose content is the DataObject ID; the view joins depend on
        /// it, and a table without one makes it throw.
        /// </summary>
        private static Column GetTableIDColumn(Table t)
        {
            foreach (Column column in t.Columns)
                if (column.ContentDescription == ColumnContentDescription.DataObjectID)
                    return column; // DataObject ID column
            throw new InvalidOperationException(string.Format("Unable to find ID column for the table \"{0}\".", t.Name));
        }

        /// <summary>
        /// Maps the column culture's two-letter language to a lexer name; an "en" culture other
        /// than en-US breaks out of the switch and still reaches the final "english", and unlisted
        /// languages get "global-lexer".
        /// </summary>
        private static string GetFtiLanguageID(Column c)
        {
            switch (c.Culture.Info.TwoLetterISOLanguageName)
            {
                case "en":
                    if (c.Culture.Info.Name == "en-US")
                        return "english";
                    break;
                case "de":
                    return "german";
                case "fr":
                    return "french"; ;
                case "es":
                    return "spanish";
                case "it":
                    return "italian";
                case "nl":
                    return "global";
                case "sv":
                    return "global";
                case "ja":
                    return "japanese";
                case "ko":
                    return "korean-morph-lexer";
                case "zh":
                    return "chinese";
                default:
                    return "global-lexer";
            }
            return "english";
        }

        #endregion

        #region Construct

        /// <inheritdoc/>
        public override void Init()
        {
            // Resolves the quoted table and column names of the DataObject type and of SysTypes
            // once, so the translation methods can concatenate them directly.
            Type type = Driver.Domain.ObjectModel.Types[typeof(DataObject)];
            tDataObject = QuoteIdentifier(type.RelatedTable.Name);
            cID = QuoteIdentifier(type.Fields["ID"].RelatedColumns[0].Name);
            cTypeId = QuoteIdentifier(type.Fields["TypeID"].RelatedColumns[0].Name);
            cVersionId = QuoteIdentifier(type.Fields["VersionID"].RelatedColumns[0].Name);
            cPermissions = QuoteIdentifier(type.Fields["Permissions"].RelatedColumns[0].Name);
            cFastLoadData = QuoteIdentifier(type.Fields["FastLoadData"].RelatedColumns[0].Name);
            // A comma-separated list of the five DataObject columns in a fixed order.
            cAll = cID + ", " + cTypeId + ", " + cVersionId + ", " + cPermissions + ", " + cFastLoadData;

            Table tableSysTypes = Driver.Domain.DatabaseModel.SysTypesTable;
            tSysTypes = QuoteIdentifier(tableSysTypes.Name);
            cSysTypeID = QuoteIdentifier(tableSysTypes.Columns[0].Name);
            cSysTypeValue = QuoteIdentifier(tableSysTypes.Columns[1].Name);
        }


        /// <inheritdoc/>
        public OracleUpdateActionTranslator(Driver driver)
            : base(driver)
        {

        }

        #endregion
    }
}

/*
 * Turns database update actions into SAP DB SQL text. Each public override receives one action
 * describing a schema or data change and returns its SQL commands as a string array, in the order
 * they are built. Auto-increment columns are backed by sequences whose names come from
 * SAPDBNamingManager for a table and column pair, so creating, changing or deleting tables and
 * columns also creates or drops those sequences. Init caches quoted names of the DataObject table
 * and the system types table in fields, and UnregisterOldTypes and FlashFastLoadData read those
 * fields, so Init has to run before either of them.
 */
using System;
using System.Collections;

using DataObjects.NET.ObjectModel;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;
using DataObjects.NET.DatabaseModel.UpdateActions;
using DataObjects.NET.Interface;

using Type = DataObjects.NET.ObjectModel.Type;

namespace DataObjects.NET.Database.Drivers.SAPDB
{
  public class SAPDBUpdateActionTranslator: UpdateActionTranslator
  {
    /// <summary>
    /// Quoted name of the DataObject table, stored already quoted by Init and pasted into SQL
    /// unchanged; the fields below hold the quoted ID, TypeID and FastLoadData column names of that
    /// table.
    /// </summary>
    private string tDataObject;
    private string cID;
    private string cTypeId;
    private string cFastLoadData;
    /// <summary>
    /// Quoted name of the system types table and of its first column, which RegisterNewTypes also
    /// treats as the type ID column.
    /// </summary>
    private string tSysTypes;
    private string cSysTypeID;

    /// <summary>
    /// {0} is the quoted sequence name and {1} the start value: new columns start at 1, while a
    /// sequence recreated in DatabaseChangeTable resumes after the column's last generated value.
    /// </summary>
    private const string CreateSequenceTemplate = "Create sequence {0} increment by 1 start with {1} nominvalue nomaxvalue nocycle cache 100";
    private const string DropSequenceTemplate = "Drop sequence {0}";

    #region Database-level operations

    /// <summary>
    /// Creates the table under its own model name and, because addSequences is true, a sequence for
    /// each auto-increment column.
    /// </summary>
    public override string[] DatabaseAddTable(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseAddTableAction action)
    {
      Table table = action.Table;
      string tableName = table.Name;
      return DatabaseAddTableSqlText(table, tableName, true);
    }

    /// <summary>
    /// Aligns a type's table with the DataObject table: it deletes rows whose ID is not a
    /// DataObject row of the type or its descendants, then adds ID-only rows for such DataObject
    /// rows that are missing here. Tables with no related type, interface types and the DataObject
    /// table itself get an empty array.
    /// </summary>
    public override string[] DatabaseFixupTableContent(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseFixupTableContentAction action)
    {
      ArrayList commands = new ArrayList();

      Table table = action.Table;
      if (table.RelatedType != null && !table.RelatedType.IsInterface && table.RelatedType.SourceType != typeof(DataObject))
      {
        Table dataObjectTable = table.RelatedType.Model.Types[typeof(DataObject)].RelatedTable;
        // If the type's ID is 5 and its descendants have IDs 7 and 9, the condition reads
        // "<DataObject table>"."TypeID" in (5, 7, 9), with the descendant IDs in the model's
        // enumeration order.
        string typeCondition = QuoteDoubleIdentifier(dataObjectTable.Name, "TypeID") + " in (" + table.RelatedType.ID;
        foreach (Type childType in table.RelatedType.Model.Types)
        {
          if (table.RelatedType != childType && table.RelatedType.IsAncestorOf(childType))
            typeCondition += ", " + childType.ID;
        }
        typeCondition += ")";

        // The ID<>0 test keeps the null row, which has no DataObject counterpart and would
        // otherwise be deleted.
        commands.Add(
          "Delete from " + QuoteIdentifier(table.Name) + "\n" +
          "  where " + QuoteDoubleIdentifier(table.Name, "ID") + "<>0 and " +
          QuoteDoubleIdentifier(table.Name, "ID")+" not in (\n  Select " +
            QuoteDoubleIdentifier(dataObjectTable.Name, "ID") + " from " + QuoteIdentifier(dataObjectTable.Name) +
            "\n    where " + typeCondition + ")");

        // The left join with the "is null" test picks DataObject rows that have no row in this
        // table yet; only ID is given, so other columns take the defaults written by
        // GetColumnDefinition.
        commands.Add(
          "Insert into " + QuoteIdentifier(table.Name) + " (" + QuoteIdentifier("ID") + ")\n" +
          "Select " + QuoteDoubleIdentifier(dataObjectTable.Name, "ID") + " from " + QuoteIdentifier(dataObjectTable.Name) +
          "\n  left join " + QuoteIdentifier(table.Name) + " on " + QuoteDoubleIdentifier(dataObjectTable.Name, "ID") + "=" +
            QuoteDoubleIdentifier(table.Name, "ID") +
          "\n  where (" + QuoteDoubleIdentifier(table.Name, "ID") + " is null) and (" + typeCondition + ")");
      }
      return (string[])commands.ToArray(typeof(string));
    }

    /// <summary>
    /// Builds Create table under tableName, which may differ from table.Name; any sequence commands
    /// come before the Create table command in the returned array.
    /// </summary>
    private string[] DatabaseAddTableSqlText(Table table, string tableName, bool addSequences)
    {
      // A table without columns cannot be created, so this throws DatabaseUpdateException instead
      // of emitting an empty column list.
      if (table.Columns.Count == 0)
        throw new DatabaseUpdateException(string.Format("New table \"{0}\" has empty Columns list.", table.Name));

      ArrayList commands = new ArrayList();

      string[] cols = new string[table.Columns.Count];
      for (int i = 0, l = cols.Length; i < l; i++)
      {
        Column c = table.Columns[i];
        cols[i] = GetColumnDefinition(c);
        if (addSequences && c.AutoIncrement)
        {
          string seqName = (Driver.NamingManager as SAPDBNamingManager).GetSequenceName(tableName, c.Name);
          commands.Add(string.Format(CreateSequenceTemplate, QuoteIdentifier(seqName), 1));
        }
      }
      
      commands.Add(string.Format("Create table {0} ({1}) ", QuoteIdentifier(tableName), string.Join(", ", cols)));

      return (string[])commands.ToArray(typeof(string));
    }

    /// <summary>
    /// Commands run in this order: create the temporary table, copy preserved data, drop the old
    /// table without touching its sequences, rename, then drop or recreate sequences. Without
    /// preserved columns the new table starts empty.
    /// </summary>
    public override string[] DatabaseChangeTable(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseChangeTableAction action)
    {
      ArrayList commands = new ArrayList();
      // The new layout is built under a temporary name, rows are copied from the old table, the
      // old table is dropped and the temporary one renamed to the new table's name.
      string newName = action.NewTable.Name;
      // For a new table named Person the temporary table is __tmp_Person.
      string tempName = "__tmp_" + newName;

      // Sequences are not created here because the loop at the end decides for each auto-increment
      // column whether to keep, recreate or drop its sequence.
      commands.AddRange(DatabaseAddTableSqlText(action.NewTable, tempName, false));

      if (action.PreservedColumns.Keys.Count != 0)
      {
        //copy data from old table to temp table
        string fieldList = "";
        // PreservedColumns maps each old column to its new column; the insert list uses the new
        // column names.
        foreach (Column src in action.PreservedColumns.Keys)
        {
          // TimeStamp source columns are skipped here and in the select loop below; both loops
          // walk the same Keys with the same test, so the nth insert column lines up with the nth
          // select expression.
          if (src.SqlType != SqlType.TimeStamp)
            fieldList += ", " + QuoteIdentifier(((Column)action.PreservedColumns[src]).Name);
        }
        // Strips the leading ", " left by the first appended entry.
        fieldList = fieldList.Remove(0, 2);

        string selectFieldList = "";
        foreach (Column src in action.PreservedColumns.Keys)
        {
          Column dest = (Column)action.PreservedColumns[src];
          if (src.SqlType != SqlType.TimeStamp)
          {
            string q = QuoteIdentifier(src.Name);

            // The type default from the driver utilities, used as the substitute for nulls in a
            // column that becomes non-nullable.
            string d = this.Driver.Utils.GetDefault(src.SqlType);

            // 1. Translate nulls to default values
            // 2. Map zeroes to null references
            if (src.Nullable && !dest.Nullable)
              q = string.Format("case when {0} is null then {1} else {0} end", q, d);
            else if (!src.Nullable && dest.Nullable && dest.RelatedField is ReferenceField)
              q = string.Format("case when {0}=0 then null else {0} end", q);

            // Example: a nullable old column "Age" copied into a non-nullable one yields case when
            // "Age" is null then d else "Age" end; a non-nullable reference column copied into a
            // nullable one turns 0 into null.
            selectFieldList += ", " + q;
          }
        }
        selectFieldList = selectFieldList.Remove(0, 2);

        //copy data
        commands.Add("Insert into " + QuoteIdentifier(tempName) + " (" + fieldList + ") " +
          "Select " + selectFieldList + " from " + QuoteIdentifier(action.OldTable.Name));
      }

      //delete old table
      commands.AddRange(DatabaseDeleteTableSqlText(action.OldTable, false));

      // Rename temp table
      commands.Add("Rename table " + QuoteIdentifier(tempName) + " to " + QuoteIdentifier(newName));

      // Recreate sequences
      SAPDBNamingManager namingManager = Driver.NamingManager as SAPDBNamingManager;
      // Sequences are named from table and column, so any rename means the old sequence is dropped
      // and a new one started after the last generated value; unchanged names keep their sequence
      // as is.
      foreach (Column cold in action.OldTable.Columns)
        if (cold.AutoIncrement)
        {
          // A null here means the old auto-increment column was not preserved, so its sequence is
          // simply dropped.
          Column cnew = (Column)action.PreservedColumns[cold];
          if (cnew == null)
          {
            string seqName = namingManager.GetSequenceName(action.OldTable.Name, cold.Name);
            commands.Add(string.Format(DropSequenceTemplate, QuoteIdentifier(seqName)));
          }
          else if (action.OldTable.Name != action.NewTable.Name || cold.Name != cnew.Name)
          {
            string oldSeqName = namingManager.GetSequenceName(action.OldTable.Name, cold.Name);
            string newSeqName = namingManager.GetSequenceName(action.NewTable.Name, cnew.Name);
            commands.Add(string.Format(DropSequenceTemplate, QuoteIdentifier(oldSeqName)));
            // If the column's last generated value was 41, the new sequence starts with 42, so IDs
            // continue without reuse after the rename.
            commands.Add(string.Format(CreateSequenceTemplate, QuoteIdentifier(newSeqName), Convert.ToInt64(cold.LastGeneratedValue) + 1));
          }
        }

      return (string[])commands.ToArray(typeof(string));
    }

    /// <summary>
    /// Drops the table's auto-increment sequences first and then the table.
    /// </summary>
    public override string[] DatabaseDeleteTable(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseDeleteTableAction action)
    {
      return DatabaseDeleteTableSqlText(action.Table, true);
    }

    /// <summary>
    /// DatabaseChangeTable passes false so the sequences outlive the dropped table and can be kept
    /// or recreated afterwards.
    /// </summary>
    private string[] DatabaseDeleteTableSqlText(Table table, bool dropSequences)
    {
      ArrayList commands = new ArrayList();

      if (dropSequences)
        foreach (Column c in table.Columns)
          if (c.AutoIncrement)
          {
            string seqName = (Driver.NamingManager as SAPDBNamingManager).GetSequenceName(table.Name, c.Name);
            commands.Add(string.Format(DropSequenceTemplate, QuoteIdentifier(seqName)));
          }
      commands.Add(string.Format("Drop table {0}", QuoteIdentifier(table.Name)));

      return (string[])commands.ToArray(typeof(string));
    }

    /// <summary>
    /// Builds one Create view statement. A plain view selects its columns from a root table,
    /// inner-joining each other table on the ID columns; a layered view builds one such select per
    /// layer and chains them with Union all.
    /// </summary>
    public override string[] DatabaseAddView(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseAddViewAction action)
    {
      View view = action.View;
      string command = "";

      if (!view.IsLayered)
      {
        // generate fields and tables part
        string typeCondition = null;
        // The TypeID filter is only added when the type shares its ancestor's table, limiting rows
        // to the type and its descendants.
        if (view.RelatedType != null && view.RelatedType.ShareAncestorTable)
        {
          Type t = view.RelatedType;

          typeCondition = QuoteDoubleIdentifier(t.Model.Types[typeof(DataObject)].RelatedTable.Name, "TypeID")
            + " in (" + t.ID;
          foreach (Type childType in t.Model.Types)
          {
            if (t != childType && t.IsAncestorOf(childType))
              typeCondition += ", " + childType.ID;
          }
          typeCondition += ")";
        }

        ViewColumnCollection cols = view.Columns;

        // Generate SELECT clause
        command += "Select ";
        string selectCommand = "";
        for (int i = 0; i < cols.Count; i++)
          selectCommand += ", " + QuoteDoubleIdentifier(cols[i].Column.Table.Name, cols[i].Column.Name) + 
            " as " + QuoteIdentifier(cols[i].Name);
        selectCommand = selectCommand.Remove(0, 2);

        // Generate FROM clause
        ArrayList addedTables = new ArrayList();
        // The root table is the related type's table, or, for a view without a type, the table of
        // the first view column.
        Table root = null;
        if(view.RelatedType != null)
          root = view.RelatedType.RelatedTable;
        else
          root = view.Columns[0].Column.Table;
        command += selectCommand + " from " + QuoteIdentifier(root.Name) + " ";
        addedTables.Add(root.Name);
        // ID<>0 is added only if the root and every joined table have a null row; the joins match
        // on ID, so null rows of all tables would otherwise appear as one row with ID 0.
        bool selectNoNulls = root.HasNullRow;
        for (int i = 0; i < cols.Count; i++)
          if (root.Name != cols[i].Column.Table.Name && !addedTables.Contains(cols[i].Column.Table.Name))
          {
            command +=
              "\n  inner join " + QuoteIdentifier(cols[i].Column.Table.Name) +
              " on " + QuoteDoubleIdentifier(root.Name, GetTableIDColumn(root).Name) +
              "=" + QuoteDoubleIdentifier(cols[i].Column.Table.Name, GetTableIDColumn(cols[i].Column.Table).Name);
            selectNoNulls = selectNoNulls && cols[i].Column.Table.HasNullRow;
            addedTables.Add(cols[i].Column.Table.Name);
          }

        // Generate WHERE clause
        if (selectNoNulls)
        {
          command += "\n  where " + QuoteDoubleIdentifier(root.Name, GetTableIDColumn(root).Name) + "<>0";
          if (typeCondition != null)
            command += " and " + typeCondition;
        }
        else
        {
          if (typeCondition != null)
            command += "\n  where " + typeCondition;
        }
      }
      else
      {
        // Generate UNIONized query separated layers of the layered view

        string separator = "";
        foreach (ViewLayer layer in view.Layers)
        {
          // generate fields and tables part
          string typeCondition = null;
          if (layer.RelatedType != null && layer.RelatedType.ShareAncestorTable)
          {
            Type t = layer.RelatedType;
            typeCondition = QuoteDoubleIdentifier(t.Model.Types[typeof(DataObject)].RelatedTable.Name, "TypeID")
              + " in (" + t.ID;
            foreach (Type childType in t.Model.Types)
            {
              if (t != childType && t.IsAncestorOf(childType))
                typeCondition += ", " + childType.ID;
            }
            typeCondition += ")";
          }

          // A layer is indexed like a column collection, so the same select-building code is
          // reused with cols bound to the layer.
          ViewLayer cols = layer;

          // Generate SELECT clause
          command += separator + "Select ";
          string selectCommand = "";
          for (int i = 0; i < cols.Count; i++)
            selectCommand += ", " + QuoteDoubleIdentifier(cols[i].Column.Table.Name, cols[i].Column.Name) +
              " as " + QuoteIdentifier(cols[i].Name);
          selectCommand = selectCommand.Remove(0, 2);

          // Generate FROM clause
          ArrayList addedTables = new ArrayList();
          Table root = null;
          // Each layer must name its own table to act as root; a layer without one raises an
          // internal error.
          if (layer.RelatedTable != null)
            root = layer.RelatedTable;
          else
            throw new DataObjectsDotNetException("Internal error: layered view does not contain layer.RelatedTable.");
          command += selectCommand + " from " + QuoteIdentifier(root.Name) + " ";
          addedTables.Add(root.Name);
          bool selectNoNulls = root.HasNullRow;
          for (int i = 0; i < cols.Count; i++)
            if (!addedTables.Contains(cols[i].Column.Table.Name))
            {
              command +=
                "\n    inner join " + QuoteIdentifier(cols[i].Column.Table.Name) +
                " on " + QuoteDoubleIdentifier(root.Name, GetTableIDColumn(root).Name) +
                "=" + QuoteDoubleIdentifier(cols[i].Column.Table.Name, GetTableIDColumn(cols[i].Column.Table).Name);
              selectNoNulls = selectNoNulls && cols[i].Column.Table.HasNullRow;
              addedTables.Add(cols[i].Column.Table.Name);
            }

          // Generate WHERE clause
          if (selectNoNulls)
          {
            command += "\n    where " + QuoteDoubleIdentifier(root.Name, GetTableIDColumn(root).Name) + "<>0";
            if (typeCondition != null)
              command += " and " + typeCondition;
          }
          else
          {
            if (typeCondition != null)
              command += "\n  where " + typeCondition;
          }

          // The separator is empty for the first layer and Union all for every later one.
          separator = "\n  Union all ";
        }
      }

      // Final shape: Create view "Name" as, then the assembled select or union of selects.
      string code = "Create view " + QuoteIdentifier(action.View.Name) + " as \n";
      code += "  " + command;
      return new string[]{code};
    }

    public override string[] DatabaseDeleteView(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseDeleteViewAction action)
    {
      return new string[] { string.Format("Drop view {0}", QuoteIdentifier(action.View.Name)) };
    }

    /// <summary>
    /// The array has a second slot only for an auto-increment column, filled with its sequence
    /// starting at 1 after the column is added.
    /// </summary>
    public override string[] TableAddColumn(DataObjects.NET.DatabaseModel.UpdateActions.TableAddColumnAction action)
    {
      string tableName = action.Table.Name;
      Column col = action.Column;

      string[] commands = new string[col.AutoIncrement ? 2 : 1];
      commands[0] = string.Format("Alter table {0} add {1}", QuoteIdentifier(tableName), GetColumnDefinition(col));

      if (col.AutoIncrement)
      {
        string seqName = (Driver.NamingManager as SAPDBNamingManager).GetSequenceName(tableName, col.Name);
        commands[1] = string.Format(CreateSequenceTemplate, QuoteIdentifier(seqName), 1);
      }
      return commands;
    }

    /// <summary>
    /// The column is dropped first and its sequence second, mirroring TableAddColumn.
    /// </summary>
    public override string[] TableDeleteColumn(DataObjects.NET.DatabaseModel.UpdateActions.TableDeleteColumnAction action)
    {
      string tableName = action.Table.Name;
      Column c = action.Column;
      string colName = c.Name;
      bool isAutoIncrement = c.AutoIncrement;
      string[] commands = new string[isAutoIncrement ? 2 : 1];
      commands[0] = string.Format("Alter table {0} drop column {1}", QuoteIdentifier(tableName), QuoteIdentifier(colName));
      if (isAutoIncrement)
      {
        string seqName = (Driver.NamingManager as SAPDBNamingManager).GetSequenceName(tableName, colName);
        commands[1] = string.Format(DropSequenceTemplate, QuoteIdentifier(seqName));
      }
      return commands;
    }

    /// <summary>
    /// A primary index becomes "alter primary key" on the table and its name is not used; unique
    /// and plain indexes are created by name. Columns are joined with " , " in index order.
    /// </summary>
    public override string[] TableAddIndex(DataObjects.NET.DatabaseModel.UpdateActions.TableAddIndexAction action)
    {
      IndexColumnCollection icc = action.Index.Columns;
      int l = icc.Count;
      string[] columnNames = new string[l];

      for (int i = 0; i < l; i++)
        columnNames[i] = QuoteIdentifier(icc[i].Name);

      string command = "";
      if (action.Index.Primary)
        command = string.Format("Alter table {0} alter primary key ( {1} )", QuoteIdentifier(action.Table.Name), string.Join(" , ", columnNames));
      else if (action.Index.Unique)
        command = string.Format("Create unique index {0} on {1} ( {2} )", QuoteIdentifier(action.Index.Name), QuoteIdentifier(action.Table.Name), string.Join(" , ", columnNames));
      else
        command = string.Format("Create index {0} on {1} ( {2} )", QuoteIdentifier(action.Index.Name), QuoteIdentifier(action.Table.Name), string.Join(" , ", columnNames));

      return new string[]{command};
    }

    /// <summary>
    /// Removing a primary index drops the table's primary key; other indexes are dropped by name on
    /// their table.
    /// </summary>
    public override string[] TableDeleteIndex(DataObjects.NET.DatabaseModel.UpdateActions.TableDeleteIndexAction action)
    {
      if (action.Index.Primary)
        return new string[]
        {
          string.Format("Alter table {0} drop primary key", QuoteIdentifier(action.Table.Name))
        };
      return new string[]
      {
        string.Format("Drop index {0} on {1}", QuoteIdentifier(action.Index.Name), QuoteIdentifier(action.Table.Name))
      };
    }

    /// <summary>
    /// Constraints produce no SQL for this driver, so an empty array is returned.
    /// </summary>
    public override string[] TableAddConstraint(DataObjects.NET.DatabaseModel.UpdateActions.TableAddConstraintAction action)
    {
      return new string[0];
    }

    /// <summary>
    /// Deleting constraints likewise yields no commands.
    /// </summary>
    public override string[] TableDeleteConstraint(DataObjects.NET.DatabaseModel.UpdateActions.TableDeleteConstraintAction action)
    {
      return new string[0];
    }

    /// <summary>
    /// The null row is the row with ID 0; its other columns take their column defaults.
    /// </summary>
    public override string[] TableAddNullRow(DataObjects.NET.DatabaseModel.UpdateActions.TableAddNullRowAction action)
    {
      return new string[]
      {
        string.Format("Insert into {0} ({1}) values (0)", 
          QuoteIdentifier(action.Table.Name), QuoteIdentifier("ID"))
      };
    }

    /// <summary>
    /// Removes the row with ID 0 added by TableAddNullRow.
    /// </summary>
    public override string[] TableDeleteNullRow(DataObjects.NET.DatabaseModel.UpdateActions.TableDeleteNullRowAction action)
    {
      return new string[]
      {
        string.Format("Delete from {0} where {1}=0", 
          QuoteIdentifier(action.Table.Name), QuoteIdentifier("ID"))
      };
    }

    /// <summary>
    /// Emits one insert per entry of TypeIDByName, writing the type ID into the first column and
    /// the name into the second; a name such as A'B is written as 'A''B' so the quote stays inside
    /// the literal.
    /// </summary>
    public override string[] RegisterNewTypes(DataObjects.NET.DatabaseModel.UpdateActions.RegisterNewTypesAction action)
    {
      Table sysTypesTable = Driver.Domain.DatabaseModel.SysTypesTable;

      string tableName = QuoteIdentifier(sysTypesTable.Name);
      string idColumnName = QuoteIdentifier(sysTypesTable.Columns[0].Name);
      string nameColumnName = QuoteIdentifier(sysTypesTable.Columns[1].Name);
      Hashtable types = action.TypeIDByName;

      string[] result = new string[types.Count];
      int i = 0;
      foreach (string type in types.Keys)
        result[i++] = string.Format("Insert into {0} ({1}, {2}) values ({3}, '{4}')", 
          tableName, idColumnName, nameColumnName, types[type].ToString(), type.Replace("'", "''"));

      return result;
    }

    /// <summary>
    /// Throws when given no types. Otherwise it collects the IDs of DataObject rows of those types
    /// in a temporary table, deletes rows referring to them from every instance and
    /// collected-instance column of non-system tables, removes the types from the system types
    /// table and drops the temporary table.
    /// </summary>
    public override string[] UnregisterOldTypes(DataObjects.NET.DatabaseModel.UpdateActions.UnregisterOldTypesAction action)
    {
      if (action.TypeIDByName.Count == 0)
        throw new DatabaseUpdateException("Error unregistering SysTypes: UnregisterOldTypesAction has empty list of types.");

      System.Collections.ArrayList result = new System.Collections.ArrayList();

      // cheking if there are any typeids marked for deletion left in database

      string tempTableName = QuoteIdentifier("__temp_SysInfo");
      // The temporary table's single column uses the same quoted name as the DataObject ID column,
      // which the later subqueries select.
      result.Add(string.Format("Create table {0} ({1} integer)", tempTableName, cID));
      string[] tids = new string[action.TypeIDByName.Count];
      int j = 0;
      foreach (int typeid in action.TypeIDByName.Values)
        tids[j++] = typeid.ToString();
      string tidsList = string.Join(", ", tids);
      // For type IDs 3 and 8 the list is "3, 8", used both here and in the final delete from the
      // system types table.
      result.Add(string.Format("Insert into {0} Select distinct {1}.{2} as ID from {1} where {1}.{3} in ({4})",
        tempTableName, tDataObject, cID, cTypeId, tidsList));

      // cleaning tables
      foreach (Table t in Driver.Domain.DatabaseModel.Tables)
        if (!t.IsSystemTable)
          foreach (Column c in t.Columns)
            if (c.ContentDescription == ColumnContentDescription.InstanceID || c.ContentDescription == ColumnContentDescription.CollectedInstanceID)
              result.Add(string.Format("Delete from {0} where {1} = Any(Select {2} from {3})",
                QuoteIdentifier(t.Name), QuoteIdentifier(c.Name), cID, tempTableName));

      result.Add(string.Format("Delete from {0} where {1} in ({2})", tSysTypes, cSysTypeID, tidsList));
      result.Add(string.Format("Drop table {0}", tempTableName));

      return (string[])result.ToArray(typeof(string));
    }

    /// <summary>
    /// Clears FastLoadData on DataObject rows whose ID occurs in the first primary key column of
    /// any changed non-system table; with no such tables it returns an empty array.
    /// </summary>
    public override string[] FlashFastLoadData(DataObjects.NET.DatabaseModel.UpdateActions.FlashFastLoadDataAction action)
    {
      string tidlist = "";
      foreach (Table t in action.ChangedTables)
        if (!t.IsSystemTable)
          tidlist += "  Union Select " + QuoteIdentifier(t.Indexes.PrimaryIndex.Columns[0].Name) + " from " + QuoteIdentifier(t.Name) + "\n";
      if (tidlist == "")
        return new string[0];

      // "  Union " is 8 characters, so removing them turns the first entry into a bare Select,
      // e.g. Select "ID" from "A" followed by Union Select "ID" from "B".
      tidlist = "\n  " + tidlist.Remove(0, 8);

      return new string[]
      {
        "Update " + tDataObject + " set " + cFastLoadData + "=NULL where " + cID + " in (" + tidlist + ")"
      };
    }

    /// <summary>
    /// Property updates produce no SQL for this driver.
    /// </summary>
    public override string[] DatabaseUpdateProperties(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseUpdatePropertiesAction action)
    {
      return new string[0];
    }

    /// <summary>
    /// Enabling full-text search produces no SQL for this driver.
    /// </summary>
    public override string[] DatabaseFullTextEnable(DataObjects.NET.DatabaseModel.UpdateActions.DatabaseFullTextEnableAction action)
    {
      return new string[0];
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Wraps the name in double quotes, e.g. Person becomes "Person".
    /// </summary>
    private static string QuoteIdentifier(string s)
    {
      return "\""+s+"\"";
    }

    /// <summary>
    /// Produces a qualified column reference, e.g. ("Person", "ID") becomes "Person"."ID".
    /// </summary>
    private static string QuoteDoubleIdentifier(string t, string c)
    {
      return "\"" + t + "\".\"" + c + "\"";
    }

    /// <summary>
    /// Decides whether an enum default is written as a quoted name or as a number.
    /// </summary>
    private static bool IsStringType(SqlType sqlType)
    {
      return (sqlType == SqlType.AnsiChar || sqlType == SqlType.AnsiVarChar || sqlType == SqlType.AnsiText ||
          sqlType == SqlType.Char || sqlType == SqlType.VarChar || sqlType == SqlType.Text);
    }

    /// <summary>
    /// Builds name, type, optional size, not Null and default. Example: a non-nullable AnsiVarChar
    /// of size 100 named Name gives "Name" VARCHAR (100) ASCII not Null followed by its default.
    /// Size 0 and Decimal columns get no size suffix.
    /// </summary>
    private string GetColumnDefinition(Column c)
    {
      string dsc = QuoteIdentifier(c.Name);

      // Generate type
      string dscType = this.Driver.Utils.GetSqlTypeName(c.SqlType);
      string dscSize = "";
      if(c.Size != 0 && c.SqlType != SqlType.Decimal)
        dscSize = "("+c.Size.ToString()+")";
      if(dscSize != "")
      {
        //Normalize types
        switch(c.SqlType)
        {
          case SqlType.AnsiChar:
            dscType = "CHAR " + dscSize + " ASCII";
            break;
          case SqlType.AnsiVarChar:
            dscType = "VARCHAR " + dscSize + " ASCII";
            break;
          case SqlType.Binary:
            dscType = "CHAR " + dscSize + " BYTE";
            break;
          case SqlType.VarBinary:
            dscType = "VARCHAR " + dscSize + " BYTE";
            break;
          default:
            dscType = dscType + " " + dscSize;
            break;
        }
      }

      dsc += " " + dscType;

      // NULL / NOT NULL
      if (!c.Nullable)
        dsc += " not Null";

      // Other stuff
      string dscDefault = GetColumnDefault(c);
      // Nullable columns always default to null; non-nullable columns get a default only when
      // GetColumnDefault returns a non-empty string.
      if(c.Nullable)
        dsc += " default null";
      else if ( dscDefault != "")
        dsc += " default " + dscDefault;

      return dsc;
    }

    /// <summary>
    /// Uses the type default unless the column belongs to an enum field, whose zero value is
    /// written as its quoted name for string columns and as its decimal number otherwise.
    /// </summary>
    private string GetColumnDefault(Column c)
    {
      string d = this.Driver.Utils.GetDefault(c.SqlType);
      if(c.RelatedField == null)
        return d;

      // Enum default value
      if(c.RelatedField is EnumField)
      {
        EnumField ef = c.RelatedField as EnumField;

        Enum zeroValue = ef.ZeroValue;
        if(IsStringType(c.SqlType))
          return this.Driver.Utils.QuoteString(zeroValue.ToString());
        else
          return Enum.Format(zeroValue.GetType(), zeroValue, "d");
      }
      return d;
    }

    /// <summary>
    /// Returns the first column holding instance IDs, used as the join key in views; throws
    /// InvalidOperationException when a table has none.
    /// </summary>
    private static Column GetTableIDColumn(Table t)
    {
      foreach (Column c in t.Columns)
        if (c.ContentDescription == ColumnContentDescription.InstanceID)
          return c;
      throw new InvalidOperationException(
        string.Format("Unable to find ID column for the table \"{0}\".", t.Name));
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Reads the DataObject type's table and its ID, TypeID and FastLoadData columns, plus the
    /// system types table, and stores their quoted names for later commands.
    /// </summary>
    public override void Init()
    {
      // define table name quoting functions
      Type dataObjectType = this.Driver.Domain.ObjectModel.Types[typeof(DataObject)];

      tDataObject = QuoteIdentifier(dataObjectType.RelatedTable.Name);
      cID = QuoteIdentifier(dataObjectType.Fields["ID"].RelatedColumns[0].Name);
      cTypeId = QuoteIdentifier(dataObjectType.Fields["TypeID"].RelatedColumns[0].Name);
      cFastLoadData = QuoteIdentifier(dataObjectType.Fields["FastLoadData"].RelatedColumns[0].Name);

      Table sysTypesTable = this.Driver.Domain.DatabaseModel.SysTypesTable;

      tSysTypes = QuoteIdentifier(sysTypesTable.Name);
      cSysTypeID = QuoteIdentifier(sysTypesTable.Columns[0].Name);
    }

    public SAPDBUpdateActionTranslator(Driver driver): base(driver)
    {
    }

    #endregion
  }
}

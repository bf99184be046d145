using System;
using System.Collections;
using System.Data;
using System.Reflection;
using DataObjects.NET.Database;
using DataObjects.NET.Database.ExtractedInfo;
using DataObjects.NET.DatabaseModel.UpdateActions;
using Type = DataObjects.NET.ObjectModel.Type;

namespace DataObjects.NET.DatabaseModel.Builders
{
  /// <summary>
  /// Brings the database schema in line with the domain's <see cref="Catalog"/>: reads the existing
  /// schema through the driver's <see cref="Extractor"/>, compares it with the catalog, and runs the
  /// statements the driver's <see cref="UpdateActionTranslator"/> gives for the update actions.
  /// </summary>
  public sealed class DatabaseUpdater
  {
    private Domain domain;
    private Driver driver;
    private Schema schema;
    private Schema oldSchema;
    private bool recreate;
    private UpdateActionTranslator translator;
    private IDbConnection connection;
    private IDbTransaction transaction;
    /// <summary>
    /// Catalog table -> the existing table it keeps (same name, columns of the same types).
    /// </summary>
    private Hashtable keptTables = new Hashtable();
    /// <summary>
    /// Existing tables dropped or rebuilt; their indexes and constraints go with them.
    /// </summary>
    private Hashtable droppedTables = new Hashtable();
    private Hashtable keptIndexes = new Hashtable();
    private Hashtable keptConstraints = new Hashtable();

    /// <summary>
    /// Creates (<see cref="DomainUpdateMode.Recreate"/>) or updates (<see cref="DomainUpdateMode.Perform"/>)
    /// the schema on the server in one transaction, and writes the sys-info values.
    /// </summary>
    public void Update(DomainUpdateMode updateMode)
    {
      driver = domain.InternalDriver;
      schema = domain.DatabaseModel.DefaultSchema;
      recreate = updateMode==DomainUpdateMode.Recreate;
      connection = driver.OpenConnection();
      try {
        transaction = connection.BeginTransaction();
        Extractor extractor = driver.CreateExtractor(connection, transaction);
        oldSchema = Extract(extractor);
        Hashtable newTypes = new Hashtable();
        Hashtable oldTypes = new Hashtable();
        AssignTypeIDs(extractor, newTypes, oldTypes);
        translator = driver.GetUpdateActionTranslator();
        Compare();
        ArrayList changedTables = new ArrayList();

        // Views hold no data: all are dropped first, and the catalog's are created last, after the
        // tables, type ids and constraints. Foreign keys go before the indexes and tables they use.
        foreach (View view in oldSchema.Views)
          Execute(translator.DatabaseDeleteView(new DatabaseDeleteViewAction(view)));
        foreach (Table table in oldSchema.Tables)
          foreach (Constraint constraint in table.Constraints)
            if (constraint is ForeignKeyConstraint && !keptConstraints.Contains(constraint))
              Execute(translator.TableDeleteConstraint(new TableDeleteConstraintAction(table, constraint)));
        foreach (Table table in oldSchema.Tables)
          if (!droppedTables.Contains(table))
            foreach (Index index in table.Indexes)
              if (!keptIndexes.Contains(index))
                Execute(translator.TableDeleteIndex(new TableDeleteIndexAction(table, index)));
        foreach (Table table in oldSchema.Tables)
          if (recreate || droppedTables.Contains(table) && schema.Tables[table.Name]==null)
            Execute(translator.DatabaseDeleteTable(new DatabaseDeleteTableAction(table)));

        foreach (Table table in schema.Tables) {
          Table old = (Table) keptTables[table];
          Table changed = recreate ? null : oldSchema.Tables[table.Name];
          if (old==null && changed==null)
            Execute(translator.DatabaseAddTable(new DatabaseAddTableAction(table)));
          else if (old==null) {
            // The columns of both tables keep their values: new column -> old column of the same name.
            Hashtable preserved = new Hashtable();
            foreach (Column column in table.Columns)
              if (changed.Columns[column.Name]!=null)
                preserved[column] = changed.Columns[column.Name];
            Execute(translator.DatabaseChangeTable(new DatabaseChangeTableAction(changed, table, preserved)));
            changedTables.Add(table);
          }
          else {
            foreach (Column column in old.Columns)
              if (table.Columns[column.Name]==null)
                Execute(translator.TableDeleteColumn(new TableDeleteColumnAction(old, column)));
            foreach (Column column in table.Columns)
              if (old.Columns[column.Name]==null)
                Execute(translator.TableAddColumn(new TableAddColumnAction(table, column)));
            if (!SameNames(old.Columns, table.Columns))
              changedTables.Add(table);
          }
        }

        foreach (Table table in schema.Tables)
          foreach (Index index in table.Indexes)
            if (!keptIndexes.Contains(index))
              Execute(translator.TableAddIndex(new TableAddIndexAction(table, index)));
        if (!recreate)
          foreach (Table table in schema.Tables)
            if (table.RelatedType!=null && oldSchema.Tables[table.Name]==null)
              Execute(translator.DatabaseFixupTableContent(new DatabaseFixupTableContentAction(table)));
        if (oldTypes.Count!=0)
          Execute(translator.UnregisterOldTypes(new UnregisterOldTypesAction(oldTypes)));
        if (newTypes.Count!=0)
          Execute(translator.RegisterNewTypes(new RegisterNewTypesAction(newTypes)));
        foreach (Table table in schema.Tables) {
          Table old = recreate ? null : oldSchema.Tables[table.Name];
          bool oldHasNullRow = old!=null && old.HasNullRow;
          if (table.HasNullRow && !oldHasNullRow)
            Execute(translator.TableAddNullRow(new TableAddNullRowAction(table)));
          else if (!table.HasNullRow && oldHasNullRow)
            Execute(translator.TableDeleteNullRow(new TableDeleteNullRowAction(table)));
        }
        foreach (Table table in schema.Tables)
          foreach (Constraint constraint in table.Constraints)
            if (constraint is ForeignKeyConstraint && !keptConstraints.Contains(constraint))
              Execute(translator.TableAddConstraint(new TableAddConstraintAction(table, constraint)));
        foreach (View view in schema.Views)
          Execute(translator.DatabaseAddView(new DatabaseAddViewAction(view)));
        if (changedTables.Count!=0)
          Execute(translator.FlashFastLoadData(new FlashFastLoadDataAction((Table[]) changedTables.ToArray(typeof(Table)))));

        // The assemblies of the persistent types, by name, with their versions.
        SysInfoManager sysInfo = driver.CreateSysInfoManager(connection, transaction);
        foreach (AssemblyName an in schema.VersionInfo.Assemblies)
          sysInfo.SetSysInfoValue(an.Name, an.FullName);
        transaction.Commit();
      }
      finally {
        connection.Close();
      }
    }

    /// <summary>
    /// Reads the existing schema into a new <see cref="Schema"/> of a catalog of its own.
    /// </summary>
    private Schema Extract(Extractor extractor)
    {
      Schema result = new Schema(new Catalog(domain), driver.DefaultSchemaName);
      extractor.Schema = result;
      ArrayList tables = new ArrayList(extractor.GetTables(true));
      tables.AddRange(extractor.GetTables(false));
      foreach (TableProperties tp in tables) {
        if (result.Tables[tp.Name]!=null)
          continue;
        Table table = new Table(tp.Name, result);
        foreach (ColumnProperties cp in extractor.GetAllColumns(tp.Name)) {
          Column column = new Column(cp.Name, table);
          column.SqlType = cp.SqlType;
          column.Size = cp.Size;
          column.FractionalSize = cp.FractionalSize;
          column.Nullable = cp.IsNullable;
          column.AutoIncrement = cp.AutoIncrement;
        }
        foreach (IndexProperties ip in extractor.GetAllIndexes(tp.Name)) {
          Index index = new Index(ip.Name, table);
          index.Primary = ip.IsPrimary;
          index.Unique = ip.IsUnique;
          foreach (string name in ip.Columns)
            index.Columns.Add(table.Columns[name]);
          if (index.Primary)
            new PrimaryKeyConstraint(index);
        }
        table.HasNullRow = extractor.GetHasNullRow(table);
      }
      foreach (Table table in result.Tables)
        foreach (ForeignKeyConstraintProperties fp in extractor.GetAllForeignKeyConstraints(table.Name)) {
          ForeignKeyConstraint constraint = new ForeignKeyConstraint(fp.Name, table);
          constraint.OnDeleteCascade = fp.OnDeleteCascade;
          foreach (string name in fp.Columns)
            constraint.Columns.Add(table.Columns[name]);
          Table primaryKeyTable = result.Tables[fp.PrimaryKeyTable];
          if (primaryKeyTable!=null)
            constraint.PrimaryKeyConstraint = primaryKeyTable.Constraints.PrimaryKeyConstraint;
        }
      foreach (ViewProperties vp in extractor.GetAllViews())
        new View(vp.Name, result);
      extractor.GetGenerators();
      foreach (Table table in result.Tables)
        extractor.FixIndexesAndConstraints(table);
      result.SysTypesTable = result.Tables[schema.SysTypesTable.Name];
      return result;
    }

    /// <summary>
    /// Sets <see cref="Type.ID"/> of every type: in the update mode the registered id of its name,
    /// else a new one. Fills the names and ids to register and to unregister.
    /// </summary>
    private void AssignTypeIDs(Extractor extractor, Hashtable newTypes, Hashtable oldTypes)
    {
      int maxID = 0;
      if (!recreate && oldSchema.SysTypesTable!=null)
        foreach (SysTypeProperties tp in extractor.GetRegisteredClassTypes(oldSchema.SysTypesTable)) {
          oldTypes[tp.Name] = tp.ID;
          maxID = Math.Max(maxID, tp.ID);
        }
      foreach (Type type in domain.Types) {
        string name = type.SourceType.FullName;
        if (oldTypes.Contains(name)) {
          type.ID = (int) oldTypes[name];
          oldTypes.Remove(name);
        }
        else {
          if (!recreate)
            type.ID = ++maxID;
          newTypes[name] = type.ID;
        }
      }
    }

    /// <summary>
    /// Finds what the update mode keeps: tables whose common columns have the same types,
    /// their matching indexes, and the matching foreign keys between kept tables.
    /// </summary>
    private void Compare()
    {
      foreach (Table old in oldSchema.Tables)
        droppedTables[old] = old;
      if (recreate)
        return;
      foreach (Table table in schema.Tables) {
        Table old = oldSchema.Tables[table.Name];
        if (old==null)
          continue;
        bool same = true;
        foreach (Column column in table.Columns) {
          Column oldColumn = old.Columns[column.Name];
          if (oldColumn!=null && !(oldColumn.SqlType==column.SqlType && oldColumn.Size==column.Size &&
            oldColumn.FractionalSize==column.FractionalSize || driver.Utils.CompareColumnTypes(oldColumn, column)==0))
            same = false;
        }
        if (!same)
          continue;
        keptTables[table] = old;
        droppedTables.Remove(old);
        foreach (Index index in table.Indexes) {
          Index oldIndex = old.Indexes[index.Name];
          if (oldIndex!=null && oldIndex.Primary==index.Primary && (index.Primary || oldIndex.Unique==index.Unique) &&
            SameNames(oldIndex.Columns, index.Columns)) {
            keptIndexes[index] = oldIndex;
            keptIndexes[oldIndex] = index;
          }
        }
      }
      foreach (Table table in keptTables.Keys) {
        Table old = (Table) keptTables[table];
        foreach (Constraint constraint in table.Constraints) {
          ForeignKeyConstraint fk = constraint as ForeignKeyConstraint;
          if (fk==null)
            continue;
          foreach (Constraint oldConstraint in old.Constraints) {
            ForeignKeyConstraint oldFk = oldConstraint as ForeignKeyConstraint;
            if (oldFk!=null && oldFk.Name==fk.Name && oldFk.OnDeleteCascade==fk.OnDeleteCascade &&
              SameNames(oldFk.Columns, fk.Columns) && oldFk.PrimaryKeyConstraint!=null &&
              keptIndexes.Contains(oldFk.PrimaryKeyConstraint.Table.Indexes.PrimaryIndex) &&
              oldFk.PrimaryKeyConstraint.Table.Name==fk.PrimaryKeyConstraint.Table.Name) {
              keptConstraints[fk] = oldFk;
              keptConstraints[oldFk] = fk;
            }
          }
        }
      }
    }

    private static bool SameNames(ColumnCollection first, ColumnCollection second)
    {
      if (first.Count!=second.Count)
        return false;
      for (int i = 0; i<first.Count; i++)
        if (first[i].Name!=second[i].Name)
          return false;
      return true;
    }

    /// <summary>
    /// Runs the statements of one action in order in the build transaction.
    /// </summary>
    private void Execute(string[] statements)
    {
      foreach (string statement in statements)
        using (IDbCommand command = driver.CreateCommand(connection)) {
          command.Transaction = transaction;
          command.CommandText = statement;
          command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseUpdater"/> class.
    /// </summary>
    /// <param name="domain">The built <see cref="Domain"/>.</param>
    public DatabaseUpdater(Domain domain)
    {
      this.domain = domain;
    }
  }
}

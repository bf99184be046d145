/*
 * Builds the database model (a Catalog with one default Schema) for a Domain. BuildModel sets the
 * shared fields, creates the catalog and schema, adds the fixed system tables, then calls
 * BuildDatabaseModel(this) on each object-model type so it can add its own tables. After that it
 * applies naming and clustering, builds primary and foreign key constraints, records assembly
 * names and adds an Int64 generator. The object model is told of each stage before the matching
 * steps run. While the types build, they can call back into Schema, Driver, GetImplementors and
 * the node dependency methods, so these rely on the state BuildModel sets first.
 */
using System;
using System.Collections;
using DataObjects.NET;
using DataObjects.NET.Attributes;
using DataObjects.NET.Database;
using DataObjects.NET.Exceptions;
using DataObjects.NET.ObjectModel;
using Type = DataObjects.NET.ObjectModel.Type;

namespace DataObjects.NET.DatabaseModel.Builders
{
  /// <summary>
  /// Builds the <see cref="Catalog"/> for the specified <see cref="Domain"/>
  /// based on the <see cref="ObjectModel.Model"/>.
  /// </summary>
  public sealed class DatabaseModelBuilder 
  {
    private Catalog catalog;
    private Domain domain;
    private Schema schema;
    private Driver driver;
    private CultureCollection cultures;
    private NamingManager namingManager;
    private string prefix;
    /// <summary>
    /// Both partitioning flags are read once in the constructor and are fixed for the builder's
    /// life. They steer GetPrimaryKeyTable and the HasNullRow marking in BuildConstraints.
    /// </summary>
    private readonly bool isEmulatedPartitioningMode;
    private readonly bool isNativePartitioningMode;
    /// <summary>
    /// Filled on the first GetImplementors call and never rebuilt. It maps an ancestor or interface
    /// Type to a Type[] of implementors, so later calls, even from another BuildModel run, see that
    /// first snapshot.
    /// </summary>
    private Hashtable implementors;
    /// <summary>
    /// Maps a parent node to an ArrayList of its dependent nodes, each listed once. A parent with
    /// no registrations has no entry.
    /// </summary>
    internal Hashtable databaseNodeDependencyMap = new Hashtable();

    /// <summary>
    /// <see cref="Domain"/> the builder is working with.
    /// </summary>
    public Domain Domain
    {
      get { return domain; }
    }

    /// <summary>
    /// Gets the default <see cref="Schema"/>.
    /// </summary>
    public Schema Schema
    {
      get { return schema; }
    }

    /// <summary>
    /// Gets the <see cref="Driver"/> associated with this instance.
    /// </summary>
    public Driver Driver
    {
      get { return driver; }
    }

    /// <summary>
    /// Builds the <see cref="Catalog"/>.
    /// </summary>
    /// <returns>A new <see cref="Catalog"/> instance.</returns>
    /// <exception cref="DatabaseModelBuilderException">Error during the building 
    /// of <see cref="Domain"/>'s database model. This exception type 
    /// is used as a wrapper for any other exceptions or errors ocured duting the build process.</exception>
    public Catalog BuildModel()
    {
      // These fields must be set before any build step, because the system-table builders and the
      // types' BuildDatabaseModel calls read driver, prefix and namingManager.
      driver = domain.InternalDriver;
      cultures = domain.Configuration.Cultures;
      prefix = driver.NamingManager.IdentifierPrefix;
      namingManager = driver.NamingManager;
      try {
        catalog = new Catalog(domain);
        schema = new Schema(catalog, Driver.DefaultSchemaName);
        catalog.DefaultSchema = schema;
        schema.Culture = cultures.DefaultCulture; 
        domain.objectModel.OnDatabaseModelBuildingStage(DatabaseModelBuildingStage.SystemTablesAndViews);
        BuildSystemTables();
        BuildSystemViews();
        // This is checked only after the system tables exist. An empty object model stops the
        // build with this exact message, which the second catch rethrows without wrapping.
        if (domain.objectModel.Types.Count == 0)
          throw new DataObjectsDotNetException("Invalid product key.");
        domain.objectModel.OnDatabaseModelBuildingStage(DatabaseModelBuildingStage.TablesAndViews);
        BuildTypes();
        // Runs after every type has added its tables and views, and before BuildConstraints.
        // BuildConstraints reads the EmulatedPartitioned and NativePartitioned flags of tables on
        // which this step calls ExtractTablePartitioningInfo.
        CheckAndFixModel();
        domain.objectModel.OnDatabaseModelBuildingStage(DatabaseModelBuildingStage.Constraints);
        // Foreign-key names are taken from columns that already have the naming mode applied by
        // CheckAndFixModel.
        BuildConstraints();
        BuildVersionInfo();
        BuildSystemGenerators();
        domain.objectModel.OnDatabaseModelBuildingStage(DatabaseModelBuildingStage.Done);
      }
      catch (DatabaseModelBuilderException) {
        // A builder exception passes through as is. Any other exception is wrapped in a
        // DatabaseModelBuilderException, except the empty-model one, which keeps its own type.
        throw;
      }
      catch (Exception e) {
        if ((e is DataObjectsDotNetException) && (e.Message == "Invalid product key."))
          throw e;
        else
          throw new DatabaseModelBuilderException("Unknown error during the building of Domain Database Model.", e);
      }
      return catalog;
    }

    private void BuildVersionInfo()
    {
      // Each type whose source class lies outside the assembly running this code adds its assembly
      // name. The lookup is by simple name, so two assemblies with one name give a single entry:
      // the first one met.
      foreach (Type type in domain.objectModel.Types)
        if (type.SourceType.Assembly!=System.Reflection.Assembly.GetExecutingAssembly()) {
          System.Reflection.AssemblyName an = type.SourceType.Assembly.GetName();
          if (schema.VersionInfo.Assemblies[an.Name]==null)
            schema.VersionInfo.Assemblies.Add(an);
        }
    }

    private void BuildSystemGenerators()
    {
      // The name is the naming manager's prefix plus "IdGenerator"; for example, prefix "X" gives
      // "XIdGenerator". The generator is built with the default schema, and nothing else is done
      // with it here.
      Generator generator = new Generator(prefix + "IdGenerator", catalog.DefaultSchema);
      generator.SqlType = SqlType.Int64;
    }

    private void BuildSystemTables()
    {
      // SysTypes has to exist before BuildConstraints, which points TypeID columns at its primary
      // key. BuildConstraints may also give it a null row.
      BuildSystemTable_SysInfo();
      BuildSystemTable_SysTypes();
      BuildSystemTable_SysObjectDefinitions();
    }

    private void BuildSystemTable_SysInfo()
    {
      Table table = new Table(Driver.NamingManager.GetSysInfoTableName(), schema);
      table.IsSystemTable = true;
      Column column_name = new Column("Name", table);
      column_name.SqlType = SqlType.VarChar;
      // Name is the primary key column. Its length is 83 when the driver type is "Firebird" and
      // 250 otherwise.
      column_name.Size = driver.Info.Type=="Firebird" ? 83 : 250;
      column_name.SqlCollation = SqlCollation.Neutral;
      Column column_value = new Column("Value", table);
      column_value.SqlType = SqlType.Text;
      column_value.SqlCollation = SqlCollation.Neutral;
      column_value.Nullable = true;
      Index index_primary = new Index(namingManager.GetPrimaryKeyName(table.Name),  table);
      index_primary.Primary = true; 
      index_primary.Columns.Add(column_name);
      schema.SysInfoTable = table;
    }    

    private void BuildSystemTable_SysTypes()
    {
      Table table = new Table(prefix + "SysTypes", schema);
      table.IsSystemTable = true;
      Column column_id = new Column("ID", table);
      column_id.SqlType = SqlType.Int32;
      Column column_value = new Column("Value", table);
      column_value.SqlType = SqlType.VarChar;
      // Same sizing rule as the SysInfo Name column: 83 for "Firebird", 250 otherwise.
      column_value.Size = driver.Info.Type=="Firebird" ? 83 : 250;
      column_value.SqlCollation = SqlCollation.Neutral;
      column_value.Nullable = true;
      Index index_primary = new Index(namingManager.GetPrimaryKeyName(table.Name),  table);
      index_primary.Primary = true; 
      index_primary.Unique = true; 
      index_primary.Columns.Add(column_id);
      // This unique index means one Value string can appear under only one ID.
      Index index_type_name_spase = new Index(namingManager.GetIndexName("IX_Value",  table),  table);
      index_type_name_spase.Unique = true; 
      index_type_name_spase.Columns.Add(column_value);
      schema.SysTypesTable = table;
    }

    private void BuildSystemTable_SysObjectDefinitions()
    {
      Table table = new Table(prefix + "SysObjectDefs", schema);
      table.IsSystemTable = true;
      Column column_object_catalog = new Column("OBJECT_CATALOG", table);
      column_object_catalog.SqlType = SqlType.VarChar;
      column_object_catalog.SqlCollation = SqlCollation.Neutral;
      column_object_catalog.Size = 128;
      Column column_object_schema = new Column("OBJECT_SCHEMA", table);
      column_object_schema.SqlType = SqlType.VarChar;
      column_object_schema.SqlCollation = SqlCollation.Neutral;
      column_object_schema.Size = 128;
      Column column_object_name = new Column("OBJECT_NAME", table);
      column_object_name.SqlType = SqlType.VarChar;
      column_object_name.SqlCollation = SqlCollation.Neutral;
      column_object_name.Size = 128;
      Column column_object_definition = new Column("OBJECT_DEFINITION", table);
      column_object_definition.SqlType = SqlType.VarChar;
      column_object_definition.SqlCollation = SqlCollation.Neutral;
      column_object_definition.Size = 4000;
      Column column_object_definition_checksum = new Column("OBJECT_DEFINITION_CHECKSUM", table);
      column_object_definition_checksum.SqlType = SqlType.AnsiVarChar;
      column_object_definition_checksum.SqlCollation = SqlCollation.Neutral;
      column_object_definition_checksum.Size = 8;
      // Rows are keyed by catalog, schema and name together. The extra index on name alone is not
      // unique.
      Index index_pk = new Index(namingManager.GetPrimaryKeyName(table.Name),  table);
      index_pk.Primary = true;
      index_pk.Unique = true;
      index_pk.Columns.Add(column_object_catalog);
      index_pk.Columns.Add(column_object_schema);
      index_pk.Columns.Add(column_object_name);
      Index index_name = new Index(namingManager.GetIndexName("IX_Name",  table),  table);
      index_name.Columns.Add(column_object_name);

      schema.SysObjectDefsTable = table;
    }

    private void BuildSystemViews()
    {
    }

    private void BuildTypes()
    {
      string template = "    Building the model of database structures for type \"{0}\"...";
      // The DataObject type is built first. Interfaces are set aside and built only after every
      // non-interface type, so they can see the tables their implementors added.
      ArrayList interfaces = new ArrayList(domain.ObjectModel.Types.Count);
      Type dataObjectType = domain.ObjectModel.Types[typeof (DataObject)];
      domain.LogDebugEvent(string.Format(template, dataObjectType.Name));
      dataObjectType.BuildDatabaseModel(this);
      domain.LogDebugEvent("      Done.");
      foreach (Type type in domain.ObjectModel.Types) {
        if (type!=dataObjectType) {
          domain.LogDebugEvent(string.Format(template, type.Name));
          if (!type.IsInterface)
            type.BuildDatabaseModel(this);
          else 
            interfaces.Add(type);
          domain.LogDebugEvent("      Done.");
        }
      }
      template = "    Building the model of database structures for interface \"{0}\"...";
      foreach (Type type in interfaces) {
        domain.LogDebugEvent(string.Format(template, type.Name));
        type.BuildDatabaseModel(this);
        domain.LogDebugEvent("      Done.");
      }
    }

    /// <summary>
    /// Returns the types whose rows an ancestor sharing its table or an interface has to cover. The
    /// whole map is computed once from domain.Types; a type with no entry gets the shared empty
    /// array. The returned array is the cached one itself.
    /// </summary>
    internal Type[] GetImplementors(Type t)
    {
      if (implementors == null) {
        Hashtable result = new Hashtable();
        ArrayList interfaces = new ArrayList(domain.Types.Count);
        foreach (Type type in domain.Types)
          if (!type.IsInterface) {
            // A type is skipped only when it is both abstract and shares its table with
            // descendants. Otherwise it is added to every consecutive sharing ancestor. Example:
            // for C : B : A with A and B sharing, C goes under B and A. If B does not share, the
            // loop stops at B and nothing is recorded.
            if (!type.IsAbstract || !type.ShareDescendantTable)
            for (Type ancestor = type.BaseType; ancestor!=null && ancestor.ShareDescendantTable; ancestor = ancestor.BaseType) {
              ArrayList descendants = (ArrayList) result[ancestor];
              if (descendants==null)
                result[ancestor] = descendants = new ArrayList();
              descendants.Add(type);
            }
          }
          else
            interfaces.Add(type);

        foreach (Type type in interfaces) {
          ArrayList list = (ArrayList) result[type];
          if (list==null)
            result[type] = list = new ArrayList();
          foreach (Type implementor in type.ImplementedBy)
            if (implementor.BaseType==null || type.ImplementedBy[implementor.BaseType.Name]==null)
            if (!implementor.ShareDescendantTable)
              list.Add(implementor);
            else {
              if (!implementor.IsAbstract)
                list.Add(implementor);
              ArrayList descendants = (ArrayList) result[implementor];
              if (descendants!=null)
                foreach (Type descendant in descendants)
                  list.Add(descendant);
            }
        }
        // ArrayLists are turned into Type[] so that callers get fixed arrays.
        implementors = new Hashtable(result.Count);
        foreach (DictionaryEntry entry in result)
          implementors[entry.Key] = ((ArrayList) entry.Value).ToArray(typeof (Type));
      }
      Type[] implementor_result = (Type[]) implementors[t];
      if (implementor_result!=null)
        return implementor_result;
      return emptyTypeArray;
    }

    private static readonly Type[] emptyTypeArray = new Type[0];

    internal void RegisterDatabaseModelNodeDependency(IDatabaseRelatedNode parentNode, IDatabaseRelatedNode dependentNode)
    {
      // Registering the same dependent twice under one parent leaves a single entry. Contains
      // makes each registration linear in the list length.
      ArrayList dependents = (ArrayList) databaseNodeDependencyMap[parentNode];
      if (dependents==null)
        databaseNodeDependencyMap[parentNode] = dependents = new ArrayList();
      if (!dependents.Contains(dependentNode))
        dependents.Add(dependentNode);
    }

    internal IList GetDependentDatabaseModelNodes(IDatabaseRelatedNode parentNode)
    {
      // Returns null, not an empty list, for a parent with no registered dependents.
      return (IList) databaseNodeDependencyMap[parentNode];
    }

    internal void RemoveDependentDatabaseModelNodes(IDatabaseRelatedNode parentNode)
    {
      databaseNodeDependencyMap.Remove(parentNode);
    }

    private void BuildConstraints()
    {
      // Primary keys
      foreach (Table table in schema.Tables) {
        // Primary-key constraints are made for every table first, because each foreign key built
        // below points at the PrimaryKeyConstraint of its target table.
        if (table.Indexes.PrimaryIndex!=null) {
          new PrimaryKeyConstraint(table.Indexes.PrimaryIndex);
        }
      }
      // When foreign keys are off, the method ends here. That also skips the naming pass over
      // constraints at the end of the method.
      if ((domain.Configuration.DatabaseOptions & DomainDatabaseOptions.CreateForeignKeys) == 0)
        return;
      
      // Foreign constraints

      // Checking constraints for "NULL rows"
      bool constraints_for_null_row_required = false;
      // Null-row marking runs only when CreateNullRows is set as well as CreateForeignKeys.
      if ((domain.Configuration.DatabaseOptions & DomainDatabaseOptions.CreateNullRows)!=0)
        foreach (Type type in domain.ObjectModel.Types)
          foreach (Field field in type.Fields) {
            // Inherited fields are skipped so that each field is handled once, in its declaring
            // type. Collection fields are not scanned here.
            if (field.AncestorField!=null || field is DataObjectCollectionField)
              continue;
            
            // Enumerating reference holders
            IReferenceHolderField[] reference_holders = null;
            if (field is IReferenceHolderGroupField)
              reference_holders = (field as IReferenceHolderGroupField).ReferenceHolderFields;
            else if (field is IReferenceHolderField)
              reference_holders = new IReferenceHolderField[] {field as IReferenceHolderField};
            if (reference_holders==null)
              continue;

            foreach (IReferenceHolderField reference_holder in reference_holders) {
              ReferenceField reference = reference_holder as ReferenceField;
              if (reference==null)
                continue;
              if (reference.Nullable)
                continue;
              Type referenced_type = reference.ReferedObjectModelType;
              // A non-nullable reference to an interface marks DataObject's table instead. Every
              // base type's table is marked too, so the whole chain up to the root gets a null
              // row.
              if (referenced_type.IsInterface)
                referenced_type = domain.Types[typeof (DataObject)];
              constraints_for_null_row_required = true;
              referenced_type.DatabaseRelationDescriptor.Table.HasNullRow = true;
              foreach (Type referenced_ancestor in referenced_type.BaseTypes)
                referenced_ancestor.DatabaseRelationDescriptor.Table.HasNullRow = true;
            }
          }

      // If any non-nullable reference was found, SysTypes also gets a null row, since TypeID
      // columns reference it.
      if (constraints_for_null_row_required)
        schema.SysTypesTable.HasNullRow = true;

      foreach (Table table in schema.Tables) {
        bool isEmulatedPartitioned = table.EmulatedPartitioned;

        if (table.RelatedType != null)
        {
          Column column_type = table.Columns["TypeID"];
          // A TypeID column gets a key to SysTypes only when its field's declared field belongs to
          // DataObject itself.
          if (column_type!=null && column_type.RelatedField!=null &&
            column_type.RelatedField.DeclaredField.Type.SourceType == typeof(DataObject))
          {
            ForeignKeyConstraint systype_constraint = new ForeignKeyConstraint(namingManager.GetForeignKeyConstraintName(column_type), table);
            systype_constraint.PrimaryKeyConstraint = schema.SysTypesTable.Constraints.PrimaryKeyConstraint;
            systype_constraint.Columns.Add(column_type);
          }

          Column column_id = table.Columns["ID"];
          Type type = table.RelatedType;
          // A table of a derived type links its ID, plus TypeID when present, to the nearest
          // ancestor table that has its own primary key, with cascading delete. If there is no
          // such table, no key is built.
          Type ancestor = type.BaseType;
          if (ancestor!=null) {
            Table ancestor_table = GetPrimaryKeyTable(ancestor);
            if (ancestor_table!=null) {
              ForeignKeyConstraint constraint = new ForeignKeyConstraint(namingManager.GetForeignKeyConstraintName(column_id), table);
              constraint.OnDeleteCascade = true;
              constraint.PrimaryKeyConstraint = ancestor_table.Constraints.PrimaryKeyConstraint;
              constraint.Columns.Add(column_id);
              if (column_type!=null)
                constraint.Columns.Add(column_type);
              // With emulated partitioning on, a partitioned child table makes the ancestor table
              // it references get a null row.
              if (isEmulatedPartitioningMode)
                if (isEmulatedPartitioned)
                  ancestor_table.HasNullRow = true;
            }
          }
        }

        // Keys for reference and collection columns are built only when versionizing is off.
        if ((domain.Configuration.DatabaseOptions & DomainDatabaseOptions.EnableVersionizing) == 0) {
          // root is the target for interface-typed references. It is null under emulated
          // partitioning when DataObject's table is partitioned, and then no such key is built.
          Table root = domain.Types[typeof (DataObject)].DatabaseRelationDescriptor.Table;
          if (isEmulatedPartitioningMode && root.EmulatedPartitioned)
            root = null;
          foreach (Column column in table.Columns) {
            switch (column.ContentDescription) {
              case ColumnContentDescription.ReferencedInstanceID:
                ReferenceFieldColumnSet field_cset = column.RelatedColumnSet as ReferenceFieldColumnSet;
                ReferenceField field = field_cset.RelatedField;
                // A reference key needs the field to be nullable or null rows to be in use, and
                // the field's AutoFixupAction must not be None. Otherwise break leaves the switch
                // and the loop moves on to the next column.
                if (field.Nullable || constraints_for_null_row_required) {
                  AutoFixupAction autoFix = field.AutoFixupAction;
                  if (autoFix == AutoFixupAction.None)
                    break;
                  Type referenced_type = field.ReferedObjectModelType;
                  // Interface references target the DataObject table. Concrete types target
                  // GetPrimaryKeyTable. A null target means no key.
                  Table referenced_table = referenced_type.IsInterface ? root : GetPrimaryKeyTable(referenced_type);
                  if (referenced_table != null) {
                    ForeignKeyConstraint constraint = new ForeignKeyConstraint(namingManager.GetForeignKeyConstraintName(field_cset.IdColumn), table);
                    constraint.PrimaryKeyConstraint = referenced_table.Constraints.PrimaryKeyConstraint;
                    constraint.Columns.Add(field_cset.IdColumn);
                    if (field_cset.TypeIdColumn != null)
                      constraint.Columns.Add(field_cset.TypeIdColumn);
                    if (isEmulatedPartitioningMode)
                      if (isEmulatedPartitioned)
                        referenced_table.HasNullRow = true;
                  }
                }
                break;
              case ColumnContentDescription.CollectedInstanceID:
                FieldColumnSet column_set = column.RelatedColumnSet;
                Field collection_field = column.RelatedField;
                // For a collection field that is not a root field, the column set is taken from
                // the root field's descriptor, for the column's culture.
                if (collection_field!=null && !collection_field.IsRootField) {
                  Culture culture = column.Culture;
                  column_set = collection_field.RootField.DatabaseRelationDescriptor.ColumnSets[culture];
                }
                DataObjectCollectionFieldColumnSet dcfield_cs = column_set as DataObjectCollectionFieldColumnSet;
                ValueTypeCollectionFieldColumnSet vcfield_cs = column_set as ValueTypeCollectionFieldColumnSet;
                if (dcfield_cs!=null) {
                  Type owner_type = dcfield_cs.RelatedField.Type;
                  Table owner_table = owner_type.IsInterface ? root : GetPrimaryKeyTable(owner_type);
                  Type item_type = dcfield_cs.RelatedField.ItemObjectModelType;
                  Table item_table = item_type.IsInterface ? root : GetPrimaryKeyTable(item_type);
                  // The owner-id and item-id columns each get a key to their type's table, plus
                  // the matching type-id column when present; a null target table gets no key. Any
                  // other column throws.
                  if (owner_table!=null && column == dcfield_cs.OwnerIdColumn) {
                    ForeignKeyConstraint constraint = new ForeignKeyConstraint(namingManager.GetForeignKeyConstraintName(column), table);
                    constraint.PrimaryKeyConstraint = owner_table.Constraints.PrimaryKeyConstraint;
                    constraint.Columns.Add(column);
                    if (dcfield_cs.OwnerTypeIdColumn!=null)
                      constraint.Columns.Add(dcfield_cs.OwnerTypeIdColumn);
                    if (isEmulatedPartitioningMode)
                      if (isEmulatedPartitioned)
                        owner_table.HasNullRow = true;
                  } else if (item_table!=null && column == dcfield_cs.ItemIdColumn) {
                    ForeignKeyConstraint constraint = new ForeignKeyConstraint(namingManager.GetForeignKeyConstraintName(column), table);
                    constraint.PrimaryKeyConstraint = item_table.Constraints.PrimaryKeyConstraint;
                    constraint.Columns.Add(column);
                    if (dcfield_cs.ItemTypeIdColumn!=null)
                      constraint.Columns.Add(dcfield_cs.ItemTypeIdColumn);
                    if (isEmulatedPartitioningMode)
                      if (isEmulatedPartitioned)
                        item_table.HasNullRow = true;
                  } else if (column != dcfield_cs.OwnerIdColumn && column != dcfield_cs.ItemIdColumn)
                    throw new DataObjectsDotNetException(string.Format("Internal error: can't build foreign key constraint - incorrect DataObjectCollectonField model."));
                } else if (vcfield_cs!=null) {
                  Type owner_type = vcfield_cs.RelatedField.Type;
                  Table owner_table = owner_type.IsInterface ? root : GetPrimaryKeyTable(owner_type);
                  if (owner_table!=null && column==vcfield_cs.OwnerIdColumn) {
                    ForeignKeyConstraint constraint = new ForeignKeyConstraint(namingManager.GetForeignKeyConstraintName(column), table);
                    constraint.PrimaryKeyConstraint = owner_table.Constraints.PrimaryKeyConstraint;
                    constraint.Columns.Add(column);
                    if (vcfield_cs.OwnerTypeIdColumn!=null)
                      constraint.Columns.Add(vcfield_cs.OwnerTypeIdColumn);
                    if (isEmulatedPartitioningMode)
                      if (isEmulatedPartitioned)
                        owner_table.HasNullRow = true;
                  } else if (column != vcfield_cs.OwnerIdColumn)
                    throw new DataObjectsDotNetException(string.Format("Internal error: can't build foreign key constraint - incorrect ValueTypeCollectonField model."));
                } else
                  throw new DataObjectsDotNetException(string.Format("Internal error: can't build foreign key constraint - unsupported collection type."));
                break;
            }
          }
        }
      }

      // Constraint names get the naming mode applied last, after every constraint exists.
      foreach (Table table in schema.Tables)
        foreach (Constraint constraint in table.Constraints)
          namingManager.ApplyNamingMode(constraint);
    }

    private Table GetPrimaryKeyTable(Type type)
    {
      // Climbs the hierarchy past any type that shares its descendant table, or whose table is
      // partitioned in the active partitioning mode. Example: for C : B : A where only B shares,
      // C's table is returned for C and A's table for B. If no type qualifies, the result is null.
      for (; type!=null && (type.ShareDescendantTable
        || isEmulatedPartitioningMode && type.DatabaseRelationDescriptor.Table.EmulatedPartitioned
        || isNativePartitioningMode && type.DatabaseRelationDescriptor.Table.NativePartitioned  
); type = type.BaseType);
      if (type!=null)
        return type.DatabaseRelationDescriptor.Table;
      return null;
    }

    private void CheckAndFixModel()
    {
      // Applies the naming mode to views first, then to tables.
      bool clustered_primary = driver.Info.PrimaryKeyCanBeClustered;

      foreach (View view in schema.Views) {
        namingManager.ApplyNamingMode(view);
        foreach (ViewColumn column in view.Columns)
          namingManager.ApplyNamingMode(column);
        foreach (ViewLayer layer in view.Layers)
          foreach (ViewLayerColumn column in layer)
            namingManager.ApplyNamingMode(column);
      }

      foreach (Table table in schema.Tables) {
        // Partitioning info is extracted before naming is applied and before any constraint is
        // built.
        table.ExtractTablePartitioningInfo();
        namingManager.ApplyNamingMode(table);
        foreach (Column column in table.Columns)
          namingManager.ApplyNamingMode(column);
        foreach (Index index in table.Indexes)
          namingManager.ApplyNamingMode(index);
        // A table whose name is also used by a view stops the build.
        if (schema.Views[table.Name]!=null)
          throw new DatabaseModelBuilderException(string.Format("Name \"{0}\" used both as table name and as view name.", table.Name));

        // When the driver allows it, the primary index becomes clustered, but only if the table
        // has no clustered index yet.
        if (clustered_primary && table.Indexes.ClusteredIndex==null && table.Indexes.PrimaryIndex!=null)
          table.Indexes.PrimaryIndex.Clustered = true;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseModelBuilder"/> class.
    /// </summary>
    /// <param name="domain"><see cref="Domain"/> to build the database model for.</param>
    public DatabaseModelBuilder(Domain domain)
    {
      // Only the domain and the partitioning flags are set here. Everything else waits for
      // BuildModel.
      this.domain = domain;
      isEmulatedPartitioningMode = (domain.Configuration.DatabaseOptions & DomainDatabaseOptions.EnableEmulatedPartitioning)!=0;
      isNativePartitioningMode = (domain.Configuration.DatabaseOptions & DomainDatabaseOptions.EnableNativePartitioning)!=0;
    }
  }

  internal class NamespaceDoc
  {
  }
}

using System;
using System.Collections;
using DataObjects.NET.Database;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;
using DataObjects.NET.FullText;
using DataObjects.NET.Exceptions;
using DataObjects.NET.FullText.Drivers.Native;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Specifies how database indexes are related to <see cref="Index"/>es object. Provides binding between
  /// model (entity) level and store level.
  /// </summary>
  [Serializable]
  public sealed class IndexRelationDescriptor : IDatabaseRelationDescriptor, ILockable, IDebugDump
  {
    private Index index;
    private DatabaseModel.Index databaseIndex;
    private bool isLocked;

    /// <summary>
    /// Gets the <see cref="ObjectModel.Index"/> this desriptor related to.
    /// </summary>
    public Index Index
    {
      get { return index; }
    }

    /// <summary>
    /// Gets the model node this entity is associated with.
    /// </summary>
    INode IDatabaseRelationDescriptor.ObjectModelNode
    {
      get { return index; }
    }

    /// <summary>
    /// Gets value indicating whether this instance is locked.
    /// </summary>
    public bool IsLocked {
      get { return isLocked; }
    }

    /// <summary>
    /// Locks this entity.
    /// </summary>
    public void Lock()
    {
      Lock(false);
    }

    /// <summary>
    /// Locks this entity.
    /// </summary>
    public void Lock(bool recursive)
    {
      isLocked = true;
    }

    /// <summary>
    /// Gets a <see cref="DataObjects.NET.DatabaseModel.Index"/> object that is mapped to
    /// this <see cref="Index"/>.
    /// </summary>
    public DatabaseModel.Index DatabaseIndex
    {
      get { return databaseIndex; }
    }

    /// <summary>
    /// Gets value indicating if relation is built.
    /// </summary>
    public bool IsBuilt
    {
      get
      {
        return databaseIndex != null;
      }
    }

    internal Column[] BuildFieldColumns(Culture cu, Field field)
    {
      // Custom index fields are checked first, so their own columns are used even for a primitive
      // or reference field.
      if (field is ICustomIndexField)
      {
        return ((ICustomIndexField) field).IndexColumns;
      }
      if (field is PrimitiveField)
      {
        return BuildPrimitiveFieldColumn(cu, (PrimitiveField)field);
      }
      if (field is ReferenceField)
      {
        return BuildReferenceFieldColumn(cu, (ReferenceField)field);
      }
      throw new DatabaseModelBuilderException(
        string.Format("Can't index field \"{0}.{1}\" - it isn't a PrimitiveField or ReferenceField descendant.",
        field.Type.Name, field.AbsoluteName));
    }

    internal Column[] BuildPrimitiveFieldColumn(Culture cu, PrimitiveField field)
    {

      if (!index.FullText && field != null && !field.CanBeIndexed()) {
        throw new DatabaseModelBuilderException(
          string.Format("Can't index field \"{0}.{1}\" - this field can't be indexed.", field.Type.Name, field.AbsoluteName));
      }

      if (index.FullText && field != null && !field.CanBeFullTextIndexed()) {
        throw new DatabaseModelBuilderException(
          string.Format("Can't index field \"{0}.{1}\" - this field can't be full-text indexed.", field.Type.Name, field.AbsoluteName));
      }

      Field rootField = field.RootField;

      // Only translatable or collatable fields have per-culture column sets; others are looked up
      // under a null culture.
      Culture tableCulture = rootField.Translatable || rootField.Collatable ? cu : null;
      Column column = field.DatabaseRelationDescriptor.ColumnSets[tableCulture].Column;
      return new []{column};
    }

    internal Column[] BuildReferenceFieldColumn(Culture cu, ReferenceField field)
    {
      Culture tableCulture = field.Translatable || field.Collatable ? cu : null;
      ReferenceFieldColumnSet columnSet = field.DatabaseRelationDescriptor.ColumnSets[tableCulture];
      Column idColumn = columnSet.IdColumn;
      Column typeIdColumn = columnSet.TypeIdColumn;
      
      // The type-id column follows the id column when the domain stores it.
      return typeIdColumn!=null
       ? new []{idColumn, typeIdColumn}
       : new []{idColumn};
    }

    /// <summary>
    /// Builds the database model.
    /// </summary>
    /// <param name="builder">The builder.</param>
    public void Build(DatabaseModelBuilder builder)
    {
      Domain domain = builder.Domain;
      CultureCollection cultures = domain.Configuration.Cultures;
      Driver driver = builder.Driver;
      NamingManager namingManager = driver.NamingManager;

      if (index.FullText) {
        // A full-text index is mapped only with NativeFtsDriver and the EnableFullTextSearch option set.
        // Otherwise Build returns and IsBuilt stays false.
        if (!(domain.FtsDriver is NativeFtsDriver) || (domain.Configuration.DatabaseOptions & DomainDatabaseOptions.EnableFullTextSearch)==0)
          return;
      }

      // databaseIndex is reassigned per culture, so after the loop it holds the index of the last
      // qualifying culture.
      for (int cultureIndex = 0; cultureIndex < cultures.Count; cultureIndex++)
      {
        Culture cu = cultures[cultureIndex];
        ArrayList columns = new ArrayList();
        Table table = null;
        Culture tableCulture = null;

        // Performing initial checks and list columns
        foreach (Field field in index.Fields)
        {
          Field rootField = field.RootField;

          Culture columnCulture = 
            rootField.Translatable || rootField.Collatable ? cu : null;

          // tableCulture becomes the first non-null culture found among the root fields, then
          // among the columns.
          if (tableCulture == null && columnCulture != null)
            tableCulture = columnCulture;

          Column[] fieldColumns = BuildFieldColumns(cu, field);

          if (fieldColumns != null)
          {
            foreach (Column fieldColumn in fieldColumns)
            {
              if (fieldColumn != null)
              {
                if (tableCulture == null && fieldColumn.Culture != null)
                  tableCulture = fieldColumn.Culture;
                // All columns must come from one table; mixing tables throws.
                if (table == null)
                {
                  table = fieldColumn.Table;
                }
                else if (table != fieldColumn.Table)
                {
                  throw new DatabaseModelBuilderException(
                    string.Format(
                      "Can't build index \"{0}\" - it contains fields from different tables.", index.Name));
                }
                columns.Add(fieldColumn);
              }
            }
          }
        }

        // With no culture-specific column the index is built once, for the default culture;
        // otherwise once per culture.
        if (tableCulture != null || cu.Default)
        {
          if (index.FullText) {
            // Checking if we need to create FullTextBaseIndex 
            if (((domain.Configuration.DatabaseOptions & DomainDatabaseOptions.StoreReferenceTypes) != 0 && table.Indexes.FullTextBaseIndex == null) || 
               (table.Indexes.PrimaryIndex == table.Indexes.FullTextBaseIndex)) {
              
              databaseIndex = new DatabaseModel.Index(namingManager.GetFullTextBaseIndexName(table.Name), table);
              databaseIndex.FullTextBase = true;
              databaseIndex.Columns.Add(table.Columns["ID"]);
            }
            
            // Let's check if we already have full-text index on that table
            databaseIndex = table.Indexes.FullTextIndex;

            if (databaseIndex == null) { // no full text index yet, create a new one
              databaseIndex = new DatabaseModel.Index(namingManager.GetIndexName("FTI", table), table);
              databaseIndex.FullText = true;
            }

            foreach (Column column in columns) {
              if (!databaseIndex.Columns.Contains(column))
                databaseIndex.Columns.Add(column);
            }
          }
          else {
            string name = namingManager.GetIndexName(index, table, tableCulture);
            databaseIndex = new DatabaseModel.Index(name, table);
            databaseIndex.FillFactor = index.FillFactor;
            databaseIndex.Unique = index.Unique;
            // Clustered is copied only where the driver supports clustered indexes.
            if (driver.Info.SupportsClusteredIndexes)
              databaseIndex.Clustered = index.Clustered;
            foreach (Column column in columns)
            {
              databaseIndex.Columns.Add(column);
            }
          }
        }
      }
    }

    /// <summary>
    /// Dumps relation info to the specified output stream.
    /// </summary>
    /// <param name="output">The output stream.</param>
    /// <param name="indent">indent. for readability.</param>
    public void Dump(System.IO.TextWriter output, string indent)
    {
      // Needs a built descriptor.
      output.WriteLine(indent + "Index name:" + databaseIndex.Name);
      output.WriteLine(indent + "Index columns:");
      databaseIndex.Columns.Dump(output, indent + " ");
    }
  
    /// <summary>
    /// Initializes a new instance of the <see cref="IndexRelationDescriptor"/> class.
    /// </summary>
    /// <param name="index">The <see cref="Index"/> object to create relation descriptor for.</param>
    public IndexRelationDescriptor(Index index)
    {
      this.index = index;
    }
  }
}

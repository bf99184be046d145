/*
 * Maps a collection field to database tables, columns, indexes and views, one set per culture.
 * Build either reuses another field's structures or creates its own. It reuses them when the field
 * has a paired or ancestor field, through CopyRelatedObjects, provided that field is already
 * built; otherwise it registers a dependency and returns. An interface field first waits until the
 * field of each root implementing type is built. It then creates a link table and view for each
 * culture, and the view gets one layer per implementation table. Build and CopyRelatedObjects fill
 * the shared m_columnSets and m_viewColumnSets, and IsBuilt, Lock and Dump read them, so Lock and
 * Dump belong after one of those methods has run.
 */
using System;
using System.IO;
using System.Collections;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Database;
using DataObjects.NET.DatabaseModel.Builders;
using DataObjects.NET.Exceptions;
using DataObjects.NET.FullText;
using DataObjects.NET.FullText.Drivers.Native;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Specifies how database structures are related to <see cref="T:DataObjectCollectionField"/>.
  /// </summary>
  [Serializable]
  public sealed class DataObjectCollectionFieldRelationDescriptor : ExternalFieldRelationDescriptor
  {
    /// <summary>
    /// Gets a read-only list of <see cref="Column"/> objects 
    /// that are mapped to the <see cref="DataObjectCollectionField"/> and
    /// intended to store its values.
    /// </summary>
    /// <value>
    /// <para>
    /// The type of [get]-returned value is <see cref="T:DataObjectCollectionFieldColumnSetCollection"/>.
    /// </para>
    /// <para>
    /// Property returns <see langword="null"/> if <see cref="PairedTo"/>
    /// is <see langword="null"/> (pair are unintialized yet) or 
    /// <see cref="IDatabaseRelationDescriptor.IsBuilt"/> is
    /// <see langword="false"/> (no columns was built yet).
    /// </para>
    /// </value>
    public DataObjectCollectionFieldColumnSetCollection ColumnSets {
      // Casts the base field, which stays null until Build creates the collections or
      // CopyRelatedObjects assigns them, so the property is null before the relation is built.
      get { return (DataObjectCollectionFieldColumnSetCollection)base.m_columnSets; }
    }

    /// <summary>
    /// Gets a read-only list of <see cref="ViewColumn"/> objects that are directly
    /// mapped to a <see cref="DataObjectCollectionField"/> column collection.
    /// </summary>
    /// <value>
    /// <para>
    /// The type of [get]-returned value is <see cref="T:DataObjectCollectionFieldViewColumnSetCollection"/>.
    /// </para>
    /// <para>
    /// Property returns <see langword="null"/> if <see cref="PairedTo"/>
    /// is <see langword="null"/> (pair are unintialized yet) or 
    /// <see cref="IDatabaseRelationDescriptor.IsBuilt"/> is
    /// <see langword="false"/> (no columns was built yet).
    /// </para>
    /// </value>
    /// <seealso cref="IDatabaseRelationDescriptor.ViewColumns">IDatabaseRelationDescriptor.ViewColumns property for ref. types</seealso>
    public DataObjectCollectionFieldViewColumnSetCollection ViewColumnSets {
      get { return (DataObjectCollectionFieldViewColumnSetCollection)base.m_viewColumnSets; }
    }

    /// <summary>
    /// Locks this <see cref="FieldRelationDescriptor"/>.
    /// </summary>
    public override void Lock(bool recursive)
    {
      // The base descriptor is locked first, then both set collections. These are used directly,
      // so the relation must already be built.
      base.Lock(recursive);
      m_columnSets.Lock(recursive);
      m_viewColumnSets.Lock(recursive);
    }

    /// <summary>
    /// Gets value indicating if relation is built.
    /// </summary>
    public override bool IsBuilt
    {
      get
      {
        // Only the column sets are checked. Every path that assigns m_columnSets assigns
        // m_viewColumnSets right after it, so one test covers both.
        return m_columnSets != null;
      }
    }

    /// <summary>
    /// Builds columns for field.
    /// </summary>
    /// <param name="builder"><see cref="DatabaseModelBuilder"/> object.</param>
    public override void Build(DatabaseModelBuilder builder)
    {
      DataObjectCollectionField f = Field as DataObjectCollectionField;
      Type type = f.Type;

      Domain domain = type.Model.Domain;
      NamingManager nameManager = domain.InternalDriver.NamingManager;
      Schema schema = type.DatabaseRelationDescriptor.Table.Schema;

      // The absolute name is the key used to find the same-named field on each implementing type,
      // both in the wait loop and in the view-layer loop below.
      string fieldName = f.AbsoluteName;
      // A paired or ancestor field supplies the columns instead of new ones. If that field is not
      // built yet, only a dependency is registered and the method returns with IsBuilt still
      // false.
      if (f.PairTo != null)
      { // Using columns of paired field
        if (f.PairTo.IsDatabaseModelBuilt)
        {
          CopyRelatedObjects(f.PairTo.DatabaseRelationDescriptor);
        }
        else
          builder.RegisterDatabaseModelNodeDependency(f.PairTo, f);
        return;
      }
      else if (f.AncestorField != null)
      { // Using columns of ancestor field
        if (f.AncestorField.IsDatabaseModelBuilt)
        {
          CopyRelatedObjects(f.AncestorField.DatabaseRelationDescriptor);
        }
        else
          builder.RegisterDatabaseModelNodeDependency(f.AncestorField, f);
        return;
      }
      else if (type.IsInterface)
      { // Waiting until fields of implementing types are built
        foreach (Type impl in type.ImplementedBy)
        {
          // Selects root implementations: a type whose base type is itself in ImplementedBy is
          // skipped. For example, if A and B (derived from A) both implement the interface, only A
          // is checked.
          if (impl.BaseType == null || type.ImplementedBy[impl.BaseType.Name] == null)
          {
            Field interfaceImplementationField = impl.Fields[fieldName];
            // One unbuilt implementation field is enough to stop before any set is created. The
            // view layers built later read
            // implementationField.DatabaseRelationDescriptor.ColumnSets[cu], which must already
            // exist.
            if (!interfaceImplementationField.IsDatabaseModelBuilt)
            {
              builder.RegisterDatabaseModelNodeDependency(interfaceImplementationField, f);
              return;
            }
          }
        }
      }

      // Creating column sets
      m_columnSets = new DataObjectCollectionFieldColumnSetCollection(this);
      m_viewColumnSets = new DataObjectCollectionFieldViewColumnSetCollection(this);

      ViewColumn viewOwnerRelatedColumn;
      ViewColumn viewOwnerTypeRelatedColumn;
      ViewColumn viewItemRelatedColumn;
      ViewColumn viewItemTypeRelatedColumn;

      // Creating tables and views for each culture
      foreach (Culture cu in f.Translatable ? domain.Configuration.Cultures : NullCultureList)
      {
        // Creating and adding table
        Table table = new Table();
        table.RelatedField = f;
        table.Culture = cu;
        // RelatedField and Culture are assigned before the name is requested because the table
        // itself is passed to GetTableName.
        table.Name = nameManager.GetTableName(table);
        table.Schema = schema;
        Tables.Add(table);

        // Creating and adding collection column set
        DataObjectCollectionFieldColumnSet columnSet = new DataObjectCollectionFieldColumnSet(cu);
        ColumnSets.Add(columnSet);

        // Creating columns
        Column tableOwnerRelatedColumn = new Column(nameManager.ShortenIdentifier("ID-1"), table);
        // The owner and item ID columns are identical in shape: Int64, not nullable, marked as
        // collected instance IDs. They differ only in the "ID-1" and "ID-2" names.
        tableOwnerRelatedColumn.ContentDescription = ColumnContentDescription.CollectedInstanceID;
        tableOwnerRelatedColumn.SqlType = SqlType.Int64;
        tableOwnerRelatedColumn.Nullable = false;
        columnSet.OwnerIdColumn = tableOwnerRelatedColumn;

        Column tableItemRelatedColumn = new Column(nameManager.ShortenIdentifier("ID-2"), table);
        tableItemRelatedColumn.ContentDescription = ColumnContentDescription.CollectedInstanceID;
        tableItemRelatedColumn.SqlType = SqlType.Int64;
        tableItemRelatedColumn.Nullable = false;
        columnSet.ItemIdColumn = tableItemRelatedColumn;

        Column tableOwnerTypeRelatedColumn = null;
        Column tableItemTypeRelatedColumn = null;
        // Type ID columns exist only when the StoreReferenceTypes option is set. Otherwise both
        // stay null, and the view columns and layers below skip them.
        if ((domain.Configuration.DatabaseOptions & DomainDatabaseOptions.StoreReferenceTypes)!=0)
        {
          // The length of NamingManager.TypeIdSuffix is passed to ShortenIdentifier as the extra
          // character count for both type ID column names.
          int additionalChars = NamingManager.TypeIdSuffix.Length;
          tableOwnerTypeRelatedColumn = new Column(nameManager.ShortenIdentifier("ID-1$TypeId", additionalChars), table);
          tableOwnerTypeRelatedColumn.ContentDescription = ColumnContentDescription.CollectedInstanceTypeID;
          tableOwnerTypeRelatedColumn.SqlType = SqlType.Int32;
          tableOwnerTypeRelatedColumn.Nullable = false;
          columnSet.OwnerTypeIdColumn = tableOwnerTypeRelatedColumn;

          tableItemTypeRelatedColumn = new Column(nameManager.ShortenIdentifier("ID-2$TypeId", additionalChars), table);
          tableItemTypeRelatedColumn.ContentDescription = ColumnContentDescription.CollectedInstanceTypeID;
          tableItemTypeRelatedColumn.SqlType = SqlType.Int32;
          tableItemTypeRelatedColumn.Nullable = false;
          columnSet.ItemTypeIdColumn = tableItemTypeRelatedColumn;
        }

        // Creating indexes
        DatabaseModel.Index index = new DatabaseModel.Index(nameManager.GetPrimaryKeyName(table.Name), table);
        // The primary key spans (ID-1, ID-2), so the database accepts each owner and item pair at
        // most once; a duplicate insert of the same pair is rejected.
        index.Primary = true;
        index.Columns.Add(tableOwnerRelatedColumn);
        index.Columns.Add(tableItemRelatedColumn);

        // A second index over the item column alone, named through GetIndexName with the "IXR"
        // prefix, serves lookups that start from the item side, which the primary key leads with
        // the owner column for.
        index = new DatabaseModel.Index(nameManager.GetIndexName("IXR", table), table);
        index.Columns.Add(tableItemRelatedColumn);

        // Creating and adding view
        View view = new View();
        view.RelatedField = f;
        view.Culture = cu;
        view.Name = nameManager.GetViewName(view);
        view.Schema = schema;
        Views.Add(view);

        // Creating view columns
        DataObjectCollectionFieldViewColumnSet viewColumnSet = new DataObjectCollectionFieldViewColumnSet(cu);
        ViewColumnSets.Add(viewColumnSet);

        // Each view column points at its table column and takes the same name, so the view exposes
        // exactly the table's column names.
        viewOwnerRelatedColumn = new ViewColumn();
        viewOwnerRelatedColumn.Column = tableOwnerRelatedColumn;
        viewOwnerRelatedColumn.Name = tableOwnerRelatedColumn.Name;
        viewOwnerRelatedColumn.View = view;
        viewColumnSet.OwnerIdColumn = viewOwnerRelatedColumn;

        viewItemRelatedColumn = new ViewColumn();
        viewItemRelatedColumn.Column = tableItemRelatedColumn;
        viewItemRelatedColumn.Name = tableItemRelatedColumn.Name;
        viewItemRelatedColumn.View = view;
        viewColumnSet.ItemIdColumn = viewItemRelatedColumn;

        if (tableOwnerTypeRelatedColumn != null)
        {
          // Type ID view columns are created only when the matching table columns were created in
          // this culture's iteration.
          viewOwnerTypeRelatedColumn = new ViewColumn(tableOwnerTypeRelatedColumn.Name, view);
          viewOwnerTypeRelatedColumn.Column = tableOwnerTypeRelatedColumn;
          viewColumnSet.OwnerTypeIdColumn = viewOwnerTypeRelatedColumn;

          viewItemTypeRelatedColumn = new ViewColumn(tableItemTypeRelatedColumn.Name, view);
          viewItemTypeRelatedColumn.Column = tableItemTypeRelatedColumn;
          viewColumnSet.ItemTypeIdColumn = viewItemTypeRelatedColumn;
        }

        // For an interface field the culture's view also gets a layer for each table that stores
        // the implementing fields, so one view presents the collections of every root
        // implementation.
        if (type.IsInterface)
        { // Creating view layers for interface implementations
          foreach (Type impl in type.ImplementedBy)
          {
            if (impl.BaseType == null || type.ImplementedBy[impl.BaseType.Name] == null)
            {
              DataObjectCollectionField implementationField = impl.Fields[fieldName] as DataObjectCollectionField;
              DataObjectCollectionFieldColumnSet implementationColumnSet =
                implementationField.DatabaseRelationDescriptor.ColumnSets[cu];

              // Column names, not objects, are taken from the implementation's column set. They
              // are looked up again in each result table, which may be the implementation's own
              // link table or another type's table.
              string relatedColumnName = implementationColumnSet.OwnerIdColumn.Name;

              string relatedTypeColumnName = implementationColumnSet.OwnerTypeIdColumn != null
                ? implementationColumnSet.OwnerTypeIdColumn.Name
                : null;

              string itemColumnName = implementationColumnSet.ItemIdColumn.Name;
              string itemTypeColumnName = implementationColumnSet.ItemTypeIdColumn != null
                ? implementationColumnSet.ItemTypeIdColumn.Name
                : null;

              ArrayList resultTables = new ArrayList();
              // The layer source depends on the implementation field's pairing. An unpaired field
              // uses its own link table for this culture. A field paired to a reference uses the
              // referenced type's table, or the table of each root implementation if that type is
              // an interface. A field paired to a collection uses that collection's link table.
              Field pairField = implementationField.PairTo;
              if (pairField == null)
              {
                resultTables.Add(implementationField.DatabaseRelationDescriptor.Tables[cu]);
              }
              else if (pairField is ReferenceField)
              {
                Type fieldImplementationRootType = pairField.Type;
                if (fieldImplementationRootType.IsInterface)
                {
                  foreach(Type fieldImplementationType in fieldImplementationRootType.ImplementedBy)
                  {
                    if (fieldImplementationType.BaseType == null || 
                      fieldImplementationRootType.ImplementedBy[fieldImplementationType.BaseType.Name] == null)
                    {
                      resultTables.Add(fieldImplementationType.DatabaseRelationDescriptor.Table);
                    }
                  }
                }
                else
                {
                  resultTables.Add(fieldImplementationRootType.DatabaseRelationDescriptor.Table);
                }
              }
              else
              {
                resultTables.Add(
                  (pairField as DataObjectCollectionField).DatabaseRelationDescriptor.Tables[cu]);
              }

              foreach (Table resultTable in resultTables)
              {
                ViewLayer viewLayer = new ViewLayer(view);
                // Source columns come from the result table, while every layer column takes its
                // name from this field's own table columns. As a result each layer exposes the
                // same column names as the view.
                Column relatedColumn = resultTable.Columns[relatedColumnName];
                Column relatedTypeColumn = relatedTypeColumnName == null
                  ? null
                  : resultTable.Columns[relatedTypeColumnName];
                Column itemColumn = resultTable.Columns[itemColumnName];
                Column itemTypeColumn = itemTypeColumnName == null
                  ? null
                  : resultTable.Columns[itemTypeColumnName];

                viewLayer.RelatedTable = resultTable;

                // The same variable is reused for each layer column. Setting Layer is what ties
                // the column to the layer, so no reference is kept afterwards.
                ViewLayerColumn viewLayerColumn = new ViewLayerColumn();
                viewLayerColumn.Column = relatedColumn;
                viewLayerColumn.Name = tableOwnerRelatedColumn.Name;
                viewLayerColumn.Layer = viewLayer;

                if (relatedTypeColumn != null)
                {
                  viewLayerColumn = new ViewLayerColumn();
                  viewLayerColumn.Column = relatedTypeColumn;
                  viewLayerColumn.Name = tableOwnerTypeRelatedColumn.Name;
                  viewLayerColumn.Layer = viewLayer;
                }

                viewLayerColumn = new ViewLayerColumn();
                viewLayerColumn.Column = itemColumn;
                viewLayerColumn.Name = tableItemRelatedColumn.Name;
                viewLayerColumn.Layer = viewLayer;

                if (itemTypeColumn != null)
                {
                  viewLayerColumn = new ViewLayerColumn();
                  viewLayerColumn.Column = itemTypeColumn;
                  viewLayerColumn.Name = tableItemTypeRelatedColumn.Name;
                  viewLayerColumn.Layer = viewLayer;
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Three cases are handled. A collection descriptor has its column sets copied. A reference
    /// descriptor has the collection mapped onto the referencing type's table. Any other
    /// descriptor, including null, raises ArgumentException.
    /// </summary>
    internal override void CopyRelatedObjects(FieldRelationDescriptor relationDescriptor)
    {
      DataObjectCollectionFieldRelationDescriptor collectionDescriptor =
        relationDescriptor as DataObjectCollectionFieldRelationDescriptor;

      if (collectionDescriptor == null)
      {
        ReferenceFieldRelationDescriptor referenceDescriptor =
          relationDescriptor as ReferenceFieldRelationDescriptor;

        // The collection is stored in the table of the type that declares the reference, so owner
        // columns are the reference's ID and TypeID columns and item columns are that table's own
        // ID and TypeID. For example, with a Customer reference on Order, the owner is the
        // customer ID in the Order row and the item is the Order ID.
        if (referenceDescriptor != null)
        {
          Domain domain = Field.Type.Model.Domain;

          // Creating column sets
          m_columnSets = new DataObjectCollectionFieldColumnSetCollection(this);
          m_viewColumnSets = new DataObjectCollectionFieldViewColumnSetCollection(this);

          // The culture choice matches Build. The table and view are added once, but a column set
          // and a view column set are created for each culture from the reference field's sets for
          // that culture.
          IList cultures = Field.Translatable ? domain.Configuration.Cultures : NullCultureList;
          TypeRelationDescriptor typeRelationDescriptor = referenceDescriptor.Field.Type.DatabaseRelationDescriptor;
          Table table = typeRelationDescriptor.Table;
          View view = typeRelationDescriptor.View;
          Tables.Add(table);
          Views.Add(view);

          // The item columns are found by the fixed names "ID" and "TypeID" on the referencing
          // type's table and view.
          Column tableIdColumn = table.Columns["ID"];
          Column tableTypeIdColumn = table.Columns["TypeID"];
          ViewColumn viewIdColumn = view.Columns["ID"];
          ViewColumn viewTypeIdColumn = view.Columns["TypeID"];

          foreach (Culture cu in cultures)
          {
            ReferenceFieldColumnSet referenceFieldColumnSet =
              referenceDescriptor.ColumnSets[cu];

            DataObjectCollectionFieldColumnSet columnSet = new DataObjectCollectionFieldColumnSet(cu);
            columnSet.OwnerIdColumn = referenceFieldColumnSet.IdColumn;
            columnSet.OwnerTypeIdColumn = referenceFieldColumnSet.TypeIdColumn;
            columnSet.ItemIdColumn = tableIdColumn;
            columnSet.ItemTypeIdColumn = tableTypeIdColumn;
            ColumnSets.Add(columnSet);

            ReferenceFieldViewColumnSet referenceFieldViewColumnSet =
              referenceDescriptor.ViewColumnSets[cu];

            DataObjectCollectionFieldViewColumnSet viewColumnSet = new DataObjectCollectionFieldViewColumnSet(cu);
            viewColumnSet.OwnerIdColumn = referenceFieldViewColumnSet.IdColumn;
            viewColumnSet.OwnerTypeIdColumn = referenceFieldViewColumnSet.TypeIdColumn;
            viewColumnSet.ItemIdColumn = viewIdColumn;
            viewColumnSet.ItemTypeIdColumn = viewTypeIdColumn;
            ViewColumnSets.Add(viewColumnSet);
          }
          return;
        }

        // Reached only when the argument is neither a collection nor a reference descriptor.
        throw new ArgumentException(
          "The descriptor specified is null or not DataObjectCollectionFieldRelationDescriptor\\ReferenceFieldRelationDescriptor descendant.",
          "relationDescriptor");
      }

      // The base copy runs before this descriptor's set collections are replaced.
      base.CopyRelatedObjects(relationDescriptor);

      // New set collections are owned by this descriptor. Each cloned set is a new object but
      // points at the same column objects as the source, so both fields map to one set of database
      // columns.
      m_columnSets = new DataObjectCollectionFieldColumnSetCollection(this);
      m_viewColumnSets = new DataObjectCollectionFieldViewColumnSetCollection(this);

      DataObjectCollectionFieldColumnSet srcCS;
      DataObjectCollectionFieldColumnSet cloneCS;

      int c, n;
      // Copies by position, keeping the source order and each set's culture, so lookups by culture
      // give the same columns as on the source.
      for (c = 0, n = collectionDescriptor.m_columnSets.Count; c < n; c++)
      {
        srcCS = (DataObjectCollectionFieldColumnSet)collectionDescriptor.m_columnSets[c];
        cloneCS = new DataObjectCollectionFieldColumnSet(srcCS.Culture);
        cloneCS.OwnerIdColumn = srcCS.OwnerIdColumn;
        cloneCS.OwnerTypeIdColumn = srcCS.OwnerTypeIdColumn;
        cloneCS.ItemIdColumn = srcCS.ItemIdColumn;
        cloneCS.ItemTypeIdColumn = srcCS.ItemTypeIdColumn;
        ColumnSets.Add(cloneCS);
      }

      DataObjectCollectionFieldViewColumnSet srcVS;
      DataObjectCollectionFieldViewColumnSet cloneVS;

      for (c = 0, n = collectionDescriptor.m_viewColumnSets.Count; c < n; c++)
      {
        srcVS = (DataObjectCollectionFieldViewColumnSet)collectionDescriptor.m_viewColumnSets[c];
        cloneVS = new DataObjectCollectionFieldViewColumnSet(srcVS.Culture);
        cloneVS.OwnerIdColumn = srcVS.OwnerIdColumn;
        cloneVS.OwnerTypeIdColumn = srcVS.OwnerTypeIdColumn;
        cloneVS.ItemIdColumn = srcVS.ItemIdColumn;
        cloneVS.ItemTypeIdColumn = srcVS.ItemTypeIdColumn;
        ViewColumnSets.Add(cloneVS);
      }
    }

    /// <summary>
    /// Dumps this instance to the specified writer.
    /// </summary>
    /// <param name="output">The output.</param>
    /// <param name="indent">The indent.</param>
    public override void Dump(TextWriter output, string indent)
    {
      // Writes the base dump first, then both set collections at one extra space of indent. Both
      // collections are used directly, so the relation must be built.
      base.Dump(output, indent);
      output.WriteLine(indent + "Related Columns:");
      m_columnSets.Dump(output, indent + " ");
      output.WriteLine(indent + "Related View Columns:");
      m_viewColumnSets.Dump(output, indent + " ");
    }

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="DataObjectCollectionFieldRelationDescriptor" /> class.
    /// </summary>
    /// <param name="field">The field.</param>
    public DataObjectCollectionFieldRelationDescriptor(DataObjectCollectionField field)
      : base(field)
    {
    }
  }
}

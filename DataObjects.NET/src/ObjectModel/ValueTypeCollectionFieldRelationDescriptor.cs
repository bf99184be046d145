/*
 * Builds, for each culture, the table and view that hold the items of a value-type collection
 * field, and records their columns in table and view column sets keyed by culture. Build first
 * checks for an ancestor field. An inherited field takes the ancestor's tables, views and column
 * sets through CopyRelatedObjects, or waits on a registered dependency if the ancestor is not
 * built yet. Otherwise Build makes the item id column, the owner id column and, when enabled, the
 * owner type id column. It then builds each contained field and adds that field's per-culture
 * column sets to the struct column sets made here.
 */
using System;
using System.Collections;
using System.IO;
using DataObjects.NET.Database;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Stores the tables, views and columns of a <see cref="ValueTypeCollectionField"/>: per culture a table
  /// with an item id column, the owner columns and the columns of the contained fields.
  /// </summary>
  [Serializable]
  public sealed class ValueTypeCollectionFieldRelationDescriptor : ExternalFieldRelationDescriptor
  {
    /// <summary>
    /// Gets the table column sets, one per culture.
    /// </summary>
    public ValueTypeCollectionFieldColumnSetCollection ColumnSets {
      get { return (ValueTypeCollectionFieldColumnSetCollection) m_columnSets; }
    }

    /// <summary>
    /// Gets the view column sets, one per culture.
    /// </summary>
    public ValueTypeCollectionFieldViewColumnSetCollection ViewColumnSets {
      get { return (ValueTypeCollectionFieldViewColumnSetCollection) m_viewColumnSets; }
    }

    /// <inheritdoc/>
    public override bool IsBuilt {
      // True once column sets exist, whether Build created them or CopyRelatedObjects took them
      // from the ancestor. On the deferred inherited path Build returns without setting them, so
      // this stays false.
      get { return m_columnSets != null; }
    }

    /// <inheritdoc/>
    public override void Build(DatabaseModelBuilder builder)
    {
      ValueTypeCollectionField field = (ValueTypeCollectionField) Field;
      Type type = field.Type;
      Domain domain = builder.Domain;
      NamingManager nameManager = domain.InternalDriver.NamingManager;
      // The schema comes from the owning type's table, so that table must exist when this runs.
      // TypeRelationDescriptor.Build creates the table before it builds the fields.
      Schema schema = type.DatabaseRelationDescriptor.Table.Schema;

      // An inherited field shares its ancestor's storage.
      if (field.AncestorField != null) {
        if (field.AncestorField.IsDatabaseModelBuilt)
          CopyRelatedObjects(field.AncestorField.DatabaseRelationDescriptor);
        else
          builder.RegisterDatabaseModelNodeDependency(field.AncestorField, field);
        return;
      }

      m_columnSets = new ValueTypeCollectionFieldColumnSetCollection(this);
      m_viewColumnSets = new ValueTypeCollectionFieldViewColumnSetCollection(this);
      // A translatable field gets one table, view and pair of column sets per configured culture:
      // with three cultures, three of each. A non-translatable field loops over NullCultureList
      // instead.
      IList cultures = field.Translatable ? domain.Configuration.Cultures : NullCultureList;

      foreach (Culture culture in cultures) {
        Table table = new Table();
        table.RelatedField = field;
        table.Culture = culture;
        table.Name = nameManager.GetTableName(table);
        table.Schema = schema;
        Tables.Add(table);

        View view = new View();
        view.RelatedField = field;
        view.Culture = culture;
        view.Name = nameManager.GetViewName(view);
        view.Schema = schema;
        Views.Add(view);

        ValueTypeCollectionFieldColumnSet columnSet = new ValueTypeCollectionFieldColumnSet(culture);
        ColumnSets.Add(columnSet);
        // The struct column sets start empty here. They are filled after this loop, once each
        // contained field has built its own column sets.
        columnSet.ContainedColumns = new StructFieldColumnSet(culture);
        ValueTypeCollectionFieldViewColumnSet viewColumnSet = new ValueTypeCollectionFieldViewColumnSet(culture);
        ViewColumnSets.Add(viewColumnSet);
        viewColumnSet.ContainedColumns = new StructFieldViewColumnSet(culture);

        // Item id: the row's own id, taken from the column's generator.
        Column itemIdColumn = new Column(nameManager.ShortenIdentifier("ID"), table);
        itemIdColumn.SqlType = SqlType.Int64;
        itemIdColumn.Nullable = false;
        // The database generates the item id. This column is also the only column of the primary
        // index created below.
        itemIdColumn.AutoIncrement = true;
        columnSet.ItemIdColumn = itemIdColumn;
        ViewColumn viewItemIdColumn = new ViewColumn(itemIdColumn.Name, view);
        viewItemIdColumn.Column = itemIdColumn;
        viewColumnSet.ItemIdColumn = viewItemIdColumn;

        DatabaseModel.Index index = new DatabaseModel.Index(nameManager.GetPrimaryKeyName(table.Name), table);
        index.Primary = true;
        index.Columns.Add(itemIdColumn);

        // Links each item row to its owner's ID. It is not nullable, which matches AllowNullOwner
        // being false.
        Column ownerIdColumn = new Column(nameManager.ShortenIdentifier("ID-1"), table);
        ownerIdColumn.ContentDescription = ColumnContentDescription.CollectedInstanceID;
        ownerIdColumn.SqlType = SqlType.Int64;
        ownerIdColumn.Nullable = false;
        columnSet.OwnerIdColumn = ownerIdColumn;
        ViewColumn viewOwnerIdColumn = new ViewColumn(ownerIdColumn.Name, view);
        viewOwnerIdColumn.Column = ownerIdColumn;
        viewColumnSet.OwnerIdColumn = viewOwnerIdColumn;
        if ((domain.Configuration.DatabaseOptions & DomainDatabaseOptions.StoreReferenceTypes)!=0) {
          // Added only when the domain's database options include StoreReferenceTypes. The extra
          // argument passes the type id suffix length to ShortenIdentifier.
          Column ownerTypeIdColumn = new Column(nameManager.ShortenIdentifier("ID-1$TypeId", NamingManager.TypeIdSuffix.Length), table);
          ownerTypeIdColumn.ContentDescription = ColumnContentDescription.CollectedInstanceTypeID;
          ownerTypeIdColumn.SqlType = SqlType.Int32;
          ownerTypeIdColumn.Nullable = false;
          columnSet.OwnerTypeIdColumn = ownerTypeIdColumn;
          ViewColumn viewOwnerTypeIdColumn = new ViewColumn(ownerTypeIdColumn.Name, view);
          viewOwnerTypeIdColumn.Column = ownerTypeIdColumn;
          viewColumnSet.OwnerTypeIdColumn = viewOwnerTypeIdColumn;
        }
      }

      // The contained fields place their columns in the tables and views made above.
      foreach (Field contained in field.ContainedFields) {
        // Each contained field is built once. Its column sets are then added for every culture in
        // the list, so its descriptor needs a set for each of those cultures.
        contained.BuildDatabaseModel(builder);
        foreach (Culture culture in cultures) {
          ColumnSets[culture].ContainedColumns.ContainedColumnSets.Add(
            contained.DatabaseRelationDescriptor.ColumnSets[culture]);
          ViewColumnSets[culture].ContainedColumns.ContainedColumns.Add(
            contained.DatabaseRelationDescriptor.ViewColumnSets[culture]);
        }
      }
    }

    /// <inheritdoc/>
    public override void Lock(bool recursive)
    {
      base.Lock(recursive);
      // Both collections are dereferenced here, so Build or CopyRelatedObjects must have run
      // first.
      m_columnSets.Lock(recursive);
      m_viewColumnSets.Lock(recursive);
    }

    internal override void CopyRelatedObjects(FieldRelationDescriptor relationDescriptor)
    {
      ValueTypeCollectionFieldRelationDescriptor descriptor = (ValueTypeCollectionFieldRelationDescriptor) relationDescriptor;
      base.CopyRelatedObjects(relationDescriptor);
      // The ancestor's collections are shared, not cloned, so the inherited field and its ancestor
      // refer to the same column set objects.
      m_columnSets = descriptor.m_columnSets;
      m_viewColumnSets = descriptor.m_viewColumnSets;
    }

    /// <inheritdoc/>
    public override void Dump(TextWriter output, string indent)
    {
      base.Dump(output, indent);
      output.WriteLine(indent + "Related Columns:");
      m_columnSets.Dump(output, indent + " ");
      output.WriteLine(indent + "Related View Columns:");
      m_viewColumnSets.Dump(output, indent + " ");
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="field">The related field.</param>
    public ValueTypeCollectionFieldRelationDescriptor(ValueTypeCollectionField field)
      : base(field)
    {
    }
  }
}

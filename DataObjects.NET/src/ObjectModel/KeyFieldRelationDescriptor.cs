using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;
using DataObjects.NET.Database;
using DataObjects.NET.Exceptions;
using DataObjects.NET.Internals;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Describes a connection between a <see cref="KeyField"/>
	/// and corresponding <see cref="DataObjects.NET.DatabaseModel.Table"/>
	/// and <see cref="DataObjects.NET.DatabaseModel.View"/>.
	/// </summary>
	[Serializable]
	public class KeyFieldRelationDescriptor : FieldRelationDescriptor
	{
		public const string IdColumnName="ID";
		public const string TypeIdColumnName="TypeID";

		/// <summary>
		/// Gets collection of column sets associated with this <see cref="KeyField"/>
		/// instance.
		/// </summary>
		public KeyFieldColumnSetCollection ColumnSets {
			get { return (KeyFieldColumnSetCollection) m_columnSets; }
		}

		/// <summary>
		/// Gets collection of column sets of related <see cref="DataObjects.NET.DatabaseModel.View"/>
		/// associated with this <see cref="KeyField"/>instance.
		/// </summary>
		public KeyFieldViewColumnSetCollection ViewColumnSets {
			get { return (KeyFieldViewColumnSetCollection) m_viewColumnSets; }
		}

		/// <summary>
		/// Gets a <see cref="bool"/> values indicating whether this <see cref="KeyField"/>
		/// instance has <see cref="DataObjects.NET.DatabaseModel.Table"/> and
		/// <see cref="DataObjects.NET.DatabaseModel.View"/> columns built
		/// and available for use.
		/// </summary>
		/// <remarks>Remains <see langword="true"/> after the <see cref="Lock"/> method was
		/// called.</remarks>
		public override bool IsBuilt {
			get { return m_columnSets!=null; }
		}

		/// <summary>
		/// Locks this <see cref="KeyField"/> instance, so that
		/// <see cref="FieldRelationDescriptor.ColumnSets"/> and
		/// <see cref="FieldRelationDescriptor.ViewColumnSets"/> can be called
		/// on it.
		/// </summary>
		/// <param name="recursive">
		/// If <see langword="true"/> the entire object graph on the given way is transferred
		/// into <see cref="ObjectState.Locked"/> state; otherwise, <see langword="false"/>.
		/// </param>
		public override void Lock(bool recursive)
		{
			base.Lock (recursive);

			if (m_columnSets != null)
				m_columnSets.Lock(recursive);
		}

		public override void Build(DatabaseModelBuilder builder)
		{
			KeyField field = Field as KeyField;
			DataObjects.NET.ObjectModel.Type type = field.Type;
			Table table = type.DatabaseRelationDescriptor.Table;
			View view = type.DatabaseRelationDescriptor.View;
			Domain domain = builder.Domain;
			string fieldName = field.AbsoluteName;

			bool forceReferenceTypes = (domain.Configuration.DatabaseOptions & DomainDatabaseOptions.StoreReferenceTypes) != 0;

			KeyField declaredField = (KeyField) field.DeclaredField;
			bool buildBaseColumns = true;
			// The TypeID column is created only by the type that declares Key. When
			// StoreReferenceTypes is set, every type creates its own.
			bool buildBaseTypeIdColumn = Field == field.DeclaredField || forceReferenceTypes;
			bool initializeColumnSetCollection = false;

			// When the type keeps its rows in an ancestor's table, the ID and TypeID columns
			// already exist there. This descriptor then uses the ancestor Key descriptor's column
			// set collection instead of creating columns. If that descriptor is not built yet, a
			// dependency is registered and Build returns with m_columnSets still null, so IsBuilt
			// stays false.
			if (type.ShareAncestorTable) {
				// Shared ancestor table
				KeyField keyField = (KeyField) type.HostedIn.Fields["Key"];
				KeyFieldRelationDescriptor descriptor = keyField.DatabaseRelationDescriptor;
				if (!descriptor.IsBuilt) {
					field.RegisterDatabaseModelDependency(keyField);
					return;
				}

				// Copying from ancestor descriptor
				m_columnSets = descriptor.m_columnSets;
				buildBaseColumns = false;
				buildBaseTypeIdColumn = false;
			}
			else {
				// Not shared ancestor table
				m_columnSets = new KeyFieldColumnSetCollection(this);
				initializeColumnSetCollection = true;
			}
			// View column sets are always new, even when table columns are shared, because each
			// type has its own view.
			m_viewColumnSets = new KeyFieldViewColumnSetCollection(this);

			Column idColumn;
			if (buildBaseColumns) {
				// id column
				idColumn = (Column) field.InstanceIDField.GetBaseColumn().Clone();
				idColumn.Name = IdColumnName;
				idColumn.Table = table;
				idColumn.ContentDescription = ColumnContentDescription.InstanceID;
				idColumn.AutoIncrement = type.BaseType == null; // the root table's generator gives the ids

			}
			else {
				// If the shared table has no column named ID, the declaring field's IdColumn is
				// used instead.
				idColumn = table.Columns[IdColumnName];
				if (idColumn == null)
					idColumn = declaredField.IdColumn;
			}

			Column typeIdColumn;
			if (buildBaseTypeIdColumn) {
				// type id column
				typeIdColumn = (Column) field.InstanceTypeIDField.GetBaseColumn().Clone();
				typeIdColumn.Name = TypeIdColumnName;
				typeIdColumn.ContentDescription = ColumnContentDescription.InstanceTypeID;
				typeIdColumn.Table = table;
			}
			else {
				typeIdColumn = declaredField.TypeIdColumn;
			}
			// Only a freshly created collection receives a column set, because a shared one
			// already holds the ancestor's. When no TypeID column was built here, the set carries
			// null for it.
			if (initializeColumnSetCollection)  {
				if (buildBaseTypeIdColumn)
					ColumnSets.Add(new KeyFieldColumnSet(idColumn, typeIdColumn));
				else
					ColumnSets.Add(new KeyFieldColumnSet(idColumn, null));
			}

			ViewColumn viewIdColumn = new ViewColumn();
			// The view ID always maps to the declaring field's IdColumn, not to the idColumn
			// chosen above.
			viewIdColumn.Column = ((KeyField) field.DeclaredField).IdColumn;
			viewIdColumn.Name = IdColumnName;
			viewIdColumn.View = view;
			ViewColumn viewTypeIdColumn = new ViewColumn();
			viewTypeIdColumn.Column = typeIdColumn;
			viewTypeIdColumn.Name = TypeIdColumnName;
			viewTypeIdColumn.View = view;
			ViewColumnSets.Add(new KeyFieldViewColumnSet(viewIdColumn, viewTypeIdColumn));

			// Interface with shared columns between implementors
			if (type.IsInterface) {
				foreach (DataObjects.NET.ObjectModel.Type implementedBy in type.ImplementedBy) {
					ViewLayer viewLayer = view.Layers.FindByType(implementedBy);
					if (viewLayer != null) {
						KeyField implementedField = (KeyField) implementedBy.Fields[fieldName].DeclaredField;
						if (implementedField == null)
							throw new DatabaseModelBuilderException(String.Format(
								"Can't build a view for interface \"{0}\": can't find implemented field in type \"{1}\" for interface property \"{2}\".",
								type.Name, implementedBy.Name, fieldName));
						ViewLayerColumn idViewLayerColumn = new ViewLayerColumn();
						idViewLayerColumn.Column = implementedField.IdColumn;
						idViewLayerColumn.RelatedField = field;
						idViewLayerColumn.Name = IdColumnName;
						idViewLayerColumn.Layer = viewLayer;
						ViewLayerColumn typeIdViewLayerColumn = new ViewLayerColumn();
						typeIdViewLayerColumn.Column = implementedField.TypeIdColumn;
						typeIdViewLayerColumn.RelatedField = field;
						typeIdViewLayerColumn.Name = TypeIdColumnName;
						typeIdViewLayerColumn.Layer = viewLayer;
					}
				}
			}

			// ShareDescendantTable
			if (!(type.IsInterface || !type.ShareDescendantTable)) {
				ArrayList implementors = new ArrayList(builder.GetImplementors(type));
				implementors.Add(type);
				foreach (DataObjects.NET.ObjectModel.Type implementor in implementors) {
					ViewLayer viewLayer = view.Layers.FindByType(implementor);
					KeyField implementorField = (KeyField) implementor.Fields["Key"].DeclaredField;
					ViewLayerColumn idViewLayerColumn = new ViewLayerColumn();
					idViewLayerColumn.RelatedField = implementorField;
					idViewLayerColumn.Column = implementorField.IdColumn;
					idViewLayerColumn.Name = IdColumnName;
					idViewLayerColumn.Layer = viewLayer;

					ViewLayerColumn typeIdViewLayerColumn = new ViewLayerColumn();
					typeIdViewLayerColumn.RelatedField = implementorField;
					typeIdViewLayerColumn.Column = implementorField.TypeIdColumn;
					typeIdViewLayerColumn.Name = TypeIdColumnName;
					typeIdViewLayerColumn.Layer = viewLayer;
				}
			}
		}

		internal override void CopyRelatedObjects(FieldRelationDescriptor relationDescriptor)
		{
			KeyFieldRelationDescriptor descriptor = relationDescriptor as KeyFieldRelationDescriptor;
			if (descriptor == null)
				throw new ArgumentException("Specified descriptor is null. or not KeyFieldRelationDescriptor descendant.", "relationDescroptor");

			// Both collections are shared by reference. A null descriptor or one of another
			// descriptor type throws ArgumentException.
			m_columnSets = descriptor.m_columnSets;
			m_viewColumnSets = descriptor.m_viewColumnSets;
		}

		/// <summary>
		/// Outputs the contents of <see cref="KeyFieldRelationDescriptor"/>
		/// object into the given <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="output">A writer to output to.</param>
		/// <param name="indent">The indentation to use.</param>
		public override void Dump(TextWriter output, string indent)
		{
			// Output column information
			output.WriteLine(indent + "Related Columns:");
			// Requires Build to have assigned both collections.
			m_columnSets.Dump(output, indent + " ");

			output.WriteLine(indent + "Related View Columns:");
			m_viewColumnSets.Dump(output, indent + " ");
		}

		/// <summary>
		/// Initializes new instance of this class with specified parameters.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> instance this
		/// <see cref="KeyFieldRelationDescriptor"/> instance describes
		/// connection for.</param>
		public KeyFieldRelationDescriptor(Field field)
			: base(field)
		{
		}
	}
}

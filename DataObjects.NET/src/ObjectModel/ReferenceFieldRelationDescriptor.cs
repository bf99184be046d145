using System;
using System.Collections;
using System.IO;

using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;
using DataObjects.NET.Database;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Describes a connection between a <see cref="ReferenceField"/>
	/// and corresponding <see cref="DataObjects.NET.DatabaseModel.Table"/>
	/// and <see cref="DataObjects.NET.DatabaseModel.View"/>.
	/// </summary>
	[Serializable]
	public class ReferenceFieldRelationDescriptor : FieldRelationDescriptor
	{
		/// <summary>
		/// Gets collection of column sets associated with this
		/// <see cref="ReferenceField"/> instance.
		/// </summary>
		public ReferenceFieldColumnSetCollection ColumnSets {
			get { return (ReferenceFieldColumnSetCollection) m_columnSets; }
		}

		/// <summary>
		/// Gets collection of column sets of related <see cref="DataObjects.NET.DatabaseModel.View"/>
		/// associated with this <see cref="ReferenceField"/>instance.
		/// </summary>
		public ReferenceFieldViewColumnSetCollection ViewColumnSets {
			get { return (ReferenceFieldViewColumnSetCollection) m_viewColumnSets; }
		}

		/// <summary>
		/// Gets a <see cref="bool"/> values indicating whether this
		/// <see cref="ReferenceField"/> instance has <see cref="DataObjects.NET.DatabaseModel.Table"/>
		/// and <see cref="DataObjects.NET.DatabaseModel.View"/> columns built
		/// and available for use.
		/// </summary>
		/// <remarks>Remains <see langword="true"/> after the <see cref="Lock"/> method was
		/// called.</remarks>
		public override bool IsBuilt {
			get { return m_columnSets!=null; }
		}

		/// <summary>
		/// Performs initial building of this <see cref="ReferenceFieldRelationDescriptor"/>
		/// instance.
		/// <seealso cref="DataObjects.NET.Builders"/>
		/// </summary>
		/// <param name="builder">The builder being builds the model currently.</param>
		/// <exception cref="DatabaseModelBuilderException">
		/// <para>Interface property has no implementation field.</para>
		/// <para>- or -</para>
		/// <para>Interface property <see cref="DataObjects.NET.ObjectModel.Field.Translatable"/>
		/// doesn't match corresponding implemented property.</para>
		/// </exception>
		public override void Build(DatabaseModelBuilder builder)
		{
			ReferenceField field = Field as ReferenceField;
			DataObjects.NET.ObjectModel.Type type = field.Type;
			Table table = type.DatabaseRelationDescriptor.Table;
			View view = type.DatabaseRelationDescriptor.View;
			Domain domain = builder.Domain;
			NamingManager manager = domain.InternalDriver.NamingManager;
			CultureCollection cultures = domain.Configuration.Cultures;

			bool isRootField = field.IsRootField;
			// IsRootField decides translatability, while a missing AncestorField decides whether
			// new columns are created. The two can differ.
			bool isLocalRootField = field.AncestorField == null;
			Field rootField = field.RootField;
			bool translatable = isRootField ? field.Translatable : rootField.Translatable;
			bool isExternal = false;

			string fieldName = field.AbsoluteName;

			Field pairTo = null;
			if (!isRootField) {
				isExternal = rootField is ExternalField;
				if (!field.IsIndependentField) {
					// Field with ancestor
					if (field.DeclaredField.IsDatabaseModelBuilt) {
						Field independentField = field.AncestorField;
						while (!independentField.IsIndependentField)
							independentField = independentField.AncestorField;
						// Only external fields stop here. Others continue, and because they are
						// neither local roots nor independent, they share the independent
						// ancestor's sets below unless the type is an interface.
						if (isExternal) {
							CopyRelatedObjects(independentField.DatabaseRelationDescriptor);
							return;
						}
					}
					else {
						builder.RegisterDatabaseModelNodeDependency(field.DeclaredField, field);
						return;
					}
				}
				else {
					// Root and independent fields
					//
					// Check out if there is a PairTo relationship
					if (rootField is IPairToAllowed) {
						pairTo = (rootField as IPairToAllowed).PairTo;
					}
					if (pairTo != null) {
						// Paired or external field
						fieldName = pairTo.Name + fieldName.Substring(fieldName.IndexOf("."));
						Field paired = pairTo.Type.Fields[fieldName];
						if (paired.IsDatabaseModelBuilt) {
							CopyRelatedObjects(paired.DatabaseRelationDescriptor);
							return;
						}
						builder.RegisterDatabaseModelNodeDependency(paired, field);
						return;
					}
				}
			}

			if (field.IsIndependentField) {
				if (isExternal) {
					if (field.AncestorField != null || (field.ContainerField != null && field.ContainerField.AncestorField != null))
						return;
				}
			}

			bool needColumns = (isLocalRootField || type.IsInterface || field.IsIndependentField);
			ReferenceFieldColumnSet baseColumnSet = null;
			if (needColumns) {
				// The ID column is Int64. A TypeID column, Int32, exists only with
				// StoreReferenceTypes. When this field is the non-null owner of a value type
				// collection, the columns are marked as collected instance IDs.
				DataObjects.NET.DatabaseModel.Column idColumn = new DataObjects.NET.DatabaseModel.Column();
				idColumn.SqlType = SqlType.Int64;
				idColumn.ContentDescription = ColumnContentDescription.ReferencedInstanceID;
				ValueTypeCollectionField valueTypeCollectionField = field.RootField as ValueTypeCollectionField;
				if (valueTypeCollectionField != null && valueTypeCollectionField.OwnerField == field && !valueTypeCollectionField.AllowNullOwner) {
					idColumn.ContentDescription = ColumnContentDescription.CollectedInstanceID;
				}
				idColumn.Nullable = field.Nullable;

				DataObjects.NET.DatabaseModel.Column typeIdColumn = null;
				if ((domain.Configuration.DatabaseOptions & DomainDatabaseOptions.StoreReferenceTypes) != 0) {
					typeIdColumn = new DataObjects.NET.DatabaseModel.Column();
					typeIdColumn.ContentDescription = ColumnContentDescription.ReferencedInstanceTypeID;
					typeIdColumn.SqlType = SqlType.Int32;
					if (valueTypeCollectionField != null && valueTypeCollectionField.OwnerField == field && !valueTypeCollectionField.AllowNullOwner) {
						typeIdColumn.ContentDescription = ColumnContentDescription.CollectedInstanceTypeID;
					}
					typeIdColumn.Nullable = field.Nullable;
				}

				baseColumnSet = new ReferenceFieldColumnSet(idColumn, typeIdColumn);
				m_columnSets = new ReferenceFieldColumnSetCollection(this);
			}
			else {
				// The walk needs an independent ancestor somewhere up the AncestorField chain.
				Field independentField = field.AncestorField;
				while (!independentField.IsIndependentField)
					independentField = independentField.AncestorField;
				CopyRelatedObjects(independentField.DatabaseRelationDescriptor);
			}
			m_viewColumnSets = new ReferenceFieldViewColumnSetCollection(this);

			// Columns
			foreach (Culture culture in cultures) {
				if (translatable || culture.Default) {
					if (isExternal) {
						table = ((ExternalField) rootField).DatabaseRelationDescriptor.Tables[translatable ? culture : null];
						view = ((ExternalField) rootField).DatabaseRelationDescriptor.Views[translatable ? culture : null];
					}
					ReferenceFieldColumnSet columnSet;
					if (needColumns) {
						columnSet = (ReferenceFieldColumnSet) baseColumnSet.Clone();
						columnSet.Culture = translatable ? culture : null;
						columnSet.RelationDescriptor = this;
						columnSet.GenerateColumnNames(manager);
						columnSet.IdColumn.Table = table;
						if (columnSet.TypeIdColumn != null)
							columnSet.TypeIdColumn.Table = table;
					}
					else {
						// Borrowed sets are indexed by culture.Index, or 0 for a non-translatable
						// field, so the source collection must hold one set per culture in culture
						// order, or a single set.
						columnSet = ColumnSets[translatable ? culture.Index : 0];
					}
					// View columns are created for every culture, including with borrowed column
					// sets, since the view belongs to this type.
					columnSet.CreateViewColumns(manager, this, view);

					// Interface
					if (type.IsInterface) {
						foreach (DataObjects.NET.ObjectModel.Type implementedBy in type.ImplementedBy) {
							ViewLayer implementedLayer = view.Layers.FindByType(implementedBy);
							if (implementedLayer != null) {
								ReferenceField implementationField = (ReferenceField) implementedBy.Fields[fieldName];
								if (implementationField == null)
									throw new DatabaseModelBuilderException(
										String.Format(
										"Can't build a view for interface \"{0}\": can't find implemented field in type \"{1}\" for interface property \"{2}\".",
										type.Name, implementedBy.Name, fieldName));
								if (implementationField.Translatable != field.Translatable)
									throw new DatabaseModelBuilderException(
										String.Format(
										"Can't build a view for interface \"{0}\": interface property \"{1}\" can't be mapped to columns of type \"{2}\"." +
										"Most likely cause: [Translatable] attribute is applied differently on this property in interface and its implementation.",
										type.Name, fieldName, implementedBy.Name));
								ReferenceFieldColumnSet implementationFieldColumnSet = implementationField.
									DatabaseRelationDescriptor.ColumnSets[translatable ? culture : null];
								implementationFieldColumnSet.CreateViewLayerColumns(manager, implementedLayer);
							}
						}
						// Interfaces skip the ShareDescendantTable step.
						continue;
					}

					// ShareDescendantTable
					if (!isExternal && type.ShareDescendantTable) {
						ArrayList implementors = new ArrayList(builder.GetImplementors(type));
						implementors.Add(type);
						foreach (DataObjects.NET.ObjectModel.Type implementor in implementors) {
							// Abstract implementors are skipped, and the type itself is included.
							if (!implementor.IsAbstract) {
								ViewLayer implementorViewLayer = view.Layers.FindByType(implementor);
								ReferenceField implementorField = (ReferenceField) implementor.Fields[fieldName];
								ReferenceFieldRelationDescriptor implementorDescriptor = implementorField.DatabaseRelationDescriptor;
								implementorDescriptor.ColumnSets[translatable ? culture : null]
									.CreateViewLayerColumns(manager, implementorViewLayer);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Locks this <see cref="ReferenceField"/> instance, so that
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
			// Requires Build to have run.
			this.m_columnSets.Lock(recursive);
		}

		internal override void CopyRelatedObjects(FieldRelationDescriptor relationDescriptor)
		{
			ReferenceFieldRelationDescriptor descriptor = relationDescriptor as ReferenceFieldRelationDescriptor;
			if (descriptor == null)
				throw new ArgumentException("The descriptor specified is null or not ReferenceFieldRelationDescriptor descendant.", "relationDescroptor");
			m_columnSets = descriptor.m_columnSets;
			m_viewColumnSets = descriptor.m_viewColumnSets;
		}

		/// <summary>
		/// Outputs the contents of <see cref="ReferenceField"/>
		/// object into the given <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="output">A writer to output to.</param>
		/// <param name="indent">The indentation to use.</param>
		public override void Dump(TextWriter output, string indent)
		{
			// Only table column sets are printed.
			output.WriteLine(indent + "Related Columns:");
			this.ColumnSets.Dump(output, indent + " ");
		}

		/// <summary>
		/// Initializes new instance of this class with specified parameters.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> instance this
		/// <see cref="ReferenceFieldRelationDescriptor"/> instance describes
		/// connection for.</param>
		public ReferenceFieldRelationDescriptor(ReferenceField field)
			:base(field)
		{
		}
	}
}

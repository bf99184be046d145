using System;
using System.Collections;
using System.IO;

using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Describes a connection between a <see cref="PrimitiveField"/>
	/// and corresponding <see cref="DataObjects.NET.DatabaseModel.Table"/>
	/// and <see cref="DataObjects.NET.DatabaseModel.View"/>.
	/// </summary>
	[Serializable]
	public class PrimitiveFieldRelationDescriptor : FieldRelationDescriptor
	{
		/// <summary>
		/// Gets collection of column sets associated with this
		/// <see cref="PrimitiveField"/> instance.
		/// </summary>
		public PrimitiveFieldColumnSetCollection ColumnSets {
			get { return (PrimitiveFieldColumnSetCollection) m_columnSets; }
		}

		/// <summary>
		/// Gets collection of column sets of related <see cref="DataObjects.NET.DatabaseModel.View"/>
		/// associated with this <see cref="PrimitiveField"/>instance.
		/// </summary>
		public PrimitiveFieldViewColumnSetCollection ViewColumnSets {
			get { return (PrimitiveFieldViewColumnSetCollection) m_viewColumnSets; }
		}

		/// <summary>
		/// Gets a <see cref="bool"/> values indicating whether this
		/// <see cref="PrimitiveField"/> instance has Tables and Views (columns) built
		/// and available for use.
		/// </summary>
		/// <remarks>Remains <see langword="true"/> after the <see cref="Lock"/> method was
		/// called.</remarks>
		public override bool IsBuilt {
			get { return m_columnSets!=null; }
		}

		/// <summary>
		/// Performs initial building of this <see cref="PrimitiveFieldRelationDescriptor"/>
		/// instance.
		/// <seealso cref="DataObjects.NET.Builders"/>
		/// </summary>
		/// <param name="builder">The builder being builds the model currently.</param>
		/// <exception cref="DatabaseModelBuilderException">
		/// <para>Base column of the field is null.</para>
		/// <para>- or -</para>
		/// <para>Interface property has no implementation field.</para>
		/// <para>- or -</para>
		/// <para>Interface property <see cref="DataObjects.NET.ObjectModel.Field.Translatable"/>
		/// doesn't match corresponding implemented property in also in
		/// <see cref="DataObjects.NET.ObjectModel.Field.Collatable"/> property. </para>
		/// </exception>
		public override void Build(DatabaseModelBuilder builder)
		{
			PrimitiveField field = Field as PrimitiveField;
			DataObjects.NET.ObjectModel.Type type = field.Type;
			Table table = type.DatabaseRelationDescriptor.Table;
			View view = type.DatabaseRelationDescriptor.View;
			Domain domain = builder.Domain;
			DataObjects.NET.Database.NamingManager manager = domain.InternalDriver.NamingManager;
			CultureCollection cultures = domain.Configuration.Cultures;

			// Primitive field
			bool isRootField = field.AncestorField == null;
			Field rootField = field.RootField;
			string fieldName = field.AbsoluteName;

			// Clone base column
			DataObjects.NET.DatabaseModel.Column baseColumn = field.GetBaseColumn();
			if (baseColumn == null)
				throw new DatabaseModelBuilderException(
					string.Format("Base column of field {0}.{1} is null.",
					type.Name, field.AbsoluteName));

			// These are set on the base column before cloning so every per-culture clone inherits
			// them. Collation is reset here and set per culture below for character types only.
			baseColumn.Nullable = field.Nullable;
			baseColumn.SqlCollation = SqlCollation.None;

			bool translatable;
			bool isExternal = false;

			// set which field to check translatable and collatable
			if (field.IsRootField) {
				translatable = field.Translatable;
				if (baseColumn.SqlType == SqlType.Char ||
					baseColumn.SqlType == SqlType.VarChar ||
					baseColumn.SqlType == SqlType.VarCharMax ||
					baseColumn.SqlType == SqlType.Text ||
					baseColumn.SqlType == SqlType.AnsiChar ||
					baseColumn.SqlType == SqlType.AnsiVarChar ||
					baseColumn.SqlType == SqlType.AnsiVarCharMax ||
					baseColumn.SqlType == SqlType.AnsiText) {
					translatable |= field.Collatable;
				}
			}
			else {
				// Nested fields take Translatable from the root field.
				translatable = rootField.Translatable;
				isExternal = rootField is ExternalField;
				// A nested field that is not independent reuses its nearest independent ancestor's
				// collections once its declared field is built. Otherwise it registers a
				// dependency and returns with IsBuilt false. An external field stops after
				// copying, and the others go on to rebuild view columns.
				if (!field.IsIndependentField) {
					// Field with ancestor
					if (field.DeclaredField.IsDatabaseModelBuilt) {
						Field independentField = field.AncestorField;
						while (!independentField.IsIndependentField)
							independentField = independentField.AncestorField;
						CopyRelatedObjects(independentField.DatabaseRelationDescriptor);
						if (isExternal)
							return;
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
					Field pairTo = null;
					if (rootField is IPairToAllowed) {
						pairTo = (rootField as IPairToAllowed).PairTo;
					}
					// The paired name replaces the text before the first '.', so "Owner.Name"
					// paired with "Items" becomes "Items.Name". The pair's collections are shared
					// once it is built; otherwise Build waits on it.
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

			// An independent external field whose own or container's ancestor exists builds
			// nothing further.
			if (field.IsIndependentField) {
				if (isExternal) {
					if (field.AncestorField != null || (field.ContainerField != null && field.ContainerField.AncestorField != null))
						return;
				}
			}

			// When no columns are needed, the table column sets of the declaring field are shared,
			// and only the view columns are created for this type.
			bool needColumns = (isRootField || type.IsInterface || field.IsIndependentField);
			if (needColumns) {
				m_columnSets = new PrimitiveFieldColumnSetCollection(this);
			}
			else {
				CopyRelatedObjects(((PrimitiveField) field.DeclaredField).DatabaseRelationDescriptor);
			}
			m_viewColumnSets = new PrimitiveFieldViewColumnSetCollection(this);

			// Columns
			foreach (Culture culture in cultures) {
				// A non-translatable field gets a column only for the default culture, keyed by a
				// null culture. With 3 cultures a translatable field gets 3 columns and a
				// non-translatable one gets 1.
				if (translatable || culture.Default) {
					if (isExternal) {
						// External fields place columns in the external root field's per-culture
						// tables and views.
						table = ((ExternalField) rootField).DatabaseRelationDescriptor.Tables[translatable ? culture : null];
						view = ((ExternalField) rootField).DatabaseRelationDescriptor.Views[translatable ? culture : null];
					}

					// columns
					DataObjects.NET.DatabaseModel.Column column;
					if (needColumns) {
						column = (DataObjects.NET.DatabaseModel.Column) baseColumn.Clone();
						if (column.SqlType == SqlType.Char ||
							column.SqlType == SqlType.VarChar ||
							column.SqlType == SqlType.VarCharMax ||
							column.SqlType == SqlType.Text ||
							column.SqlType == SqlType.AnsiChar ||
							column.SqlType == SqlType.AnsiVarChar ||
							column.SqlType == SqlType.AnsiVarCharMax ||
							column.SqlType == SqlType.AnsiText) {
							column.SqlCollation = culture.SqlCollation;
						}
						// The column is added to its set before GetColumnName is called on it.
						this.ColumnSets.Add(translatable ? new PrimitiveFieldColumnSet(column, culture) : new PrimitiveFieldColumnSet(column));
						column.Name = manager.GetColumnName(column);
						column.Table = table;
					}
					else {
						column = field.DatabaseRelationDescriptor.ColumnSets[translatable ? culture : null].Column;
					}

					// view columns
					ViewColumn viewColumn = new ViewColumn();
					viewColumn.Column = column;
					this.ViewColumnSets.Add(translatable ? new PrimitiveFieldViewColumnSet(viewColumn, culture) : new PrimitiveFieldViewColumnSet(viewColumn));
					viewColumn.Name = manager.GetViewColumnName(viewColumn);
					viewColumn.View = view;

					// Interface
					if (type.IsInterface) {
						foreach (DataObjects.NET.ObjectModel.Type implementedBy in type.ImplementedBy) {
							ViewLayer implementedByLayer = view.Layers.FindByType(implementedBy);
							if (implementedByLayer != null) {
								PrimitiveField implementationField = (PrimitiveField) implementedBy.Fields[fieldName];
								if (implementationField == null)
									throw new DatabaseModelBuilderException(
										String.Format(
										"Can't build a view for interface \"{0}\": can't find implemented field in type \"{1}\" for interface property \"{2}\".",
										type.Name, implementedBy.Name, fieldName));
								// The implementor's columns are looked up by the same culture key,
								// so Translatable and Collatable must match the interface field.
								if (implementationField.Translatable != field.Translatable)
									throw new DatabaseModelBuilderException(
										String.Format(
										"Can't build a view for interface \"{0}\": interface property \"{1}\" can't be mapped to columns of type \"{2}\"." +
										"Most likely cause: [Translatable] attribute is applied differently on this property in interface and its implementation.",
										type.Name, fieldName, implementedBy.Name));
								if (implementationField.Collatable != field.Collatable)
									throw new DatabaseModelBuilderException(
										String.Format(
										"Can't build a view for interface \"{0}\": interface property \"{1}\" can't be mapped to columns of type \"{2}\"." +
										"Most likely cause: [Collatable] attribute is applied differently on this property in interface and its implementation.",
										type.Name, fieldName, implementedBy.Name));
								ViewLayerColumn implementedLayerViewColumn = new ViewLayerColumn();
								implementedLayerViewColumn.Column = implementationField.DatabaseRelationDescriptor.
									ColumnSets[translatable ? culture : null].Column;
								if (implementedLayerViewColumn.Column == null)
									throw new DatabaseModelBuilderException(
										String.Format(
										"Can't build a view for interface \"{0}\": interface property \"{1}\" can't be mapped to columns of type \"{2}\"." +
										"Most likely cause: [Translatable] or [Collatable] attributes are applied differently on this property in interface and its implementation.",
										type.Name, fieldName, implementedBy.Name));
								implementedLayerViewColumn.RelatedField = field;
								implementedLayerViewColumn.Name = manager.GetViewLayerColumnName(implementedLayerViewColumn);
								implementedLayerViewColumn.Layer = implementedByLayer;
							}
						}
					}

					// ShareDescendantTable
					if (!type.IsInterface && !isExternal && type.ShareDescendantTable) {
						ArrayList implementors = new ArrayList(builder.GetImplementors(type));
						implementors.Add(type);
						foreach (DataObjects.NET.ObjectModel.Type implementor in implementors) {
							if (!implementor.IsAbstract) {
								ViewLayer implementorViewLayer = view.Layers.FindByType(implementor);
								ViewLayerColumn implementorViewLayerColumn = new ViewLayerColumn();
								PrimitiveField implementorField = (PrimitiveField) implementor.Fields[fieldName];
								PrimitiveFieldRelationDescriptor implementorDescriptor = implementorField.DatabaseRelationDescriptor;
								implementorViewLayerColumn.Column = implementorDescriptor.ColumnSets[translatable ? culture : null].Column;
								implementorViewLayerColumn.RelatedField = field;
								implementorViewLayerColumn.Name = manager.GetViewLayerColumnName(implementorViewLayerColumn);
								implementorViewLayerColumn.Layer = implementorViewLayer;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Locks this <see cref="PrimitiveField"/> instance, so that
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

			// Requires Build to have run. Only the table column sets are locked here.
			this.m_columnSets.Lock(recursive);
		}

		internal override void CopyRelatedObjects(FieldRelationDescriptor relationDescriptor)
		{
			PrimitiveFieldRelationDescriptor descriptor = relationDescriptor as PrimitiveFieldRelationDescriptor;
			if (descriptor == null)
				throw new ArgumentException("The descriptor specified is null or not PrimitiveFieldRelationDescriptor descendant.", "relationDescroptor");
			// Both collections are shared by reference. A null descriptor or one of another type
			// throws.
			this.m_columnSets = descriptor.m_columnSets;
			this.m_viewColumnSets = descriptor.m_viewColumnSets;
		}

		/// <summary>
		/// Outputs the contents of <see cref="PrimitiveField"/>
		/// object into the given <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="output">A writer to output to.</param>
		/// <param name="indent">The indentation to use.</param>
		public override void Dump(TextWriter output, string indent)
		{
			output.WriteLine(indent + "Related Columns:");
			this.m_columnSets.Dump(output, indent + " ");
			output.WriteLine(indent + "Related View Columns:");
			this.m_viewColumnSets.Dump(output, indent + " ");
		}

		/// <summary>
		/// Initializes new instance of this class with specified parameters.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> instance this
		/// <see cref="PrimitiveFieldRelationDescriptor"/> instance describes
		/// connection for.</param>
		public PrimitiveFieldRelationDescriptor(PrimitiveField field)
			:base(field)
		{
		}
	}
}

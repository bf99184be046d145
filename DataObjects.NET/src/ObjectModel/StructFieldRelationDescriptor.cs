using System;
using System.Collections;
using System.IO;

using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Describes a connection between a <see cref="StructField"/>
	/// and corresponding <see cref="DataObjects.NET.DatabaseModel.Table"/>
	/// and <see cref="DataObjects.NET.DatabaseModel.View"/>.
	/// </summary>
	[Serializable]
	public sealed class StructFieldRelationDescriptor : FieldRelationDescriptor
	{
		/// <summary>
		/// Gets collection of column sets associated with this
		/// <see cref="StructField"/> instance.
		/// </summary>
		public StructFieldColumnSetCollection ColumnSets {
			get { return (StructFieldColumnSetCollection) m_columnSets; }
		}

		/// <summary>
		/// Gets collection of column sets of related <see cref="DataObjects.NET.DatabaseModel.View"/>
		/// associated with this <see cref="StructField"/>instance.
		/// </summary>
		public StructFieldViewColumnSetCollection ViewColumnSets {
			get { return (StructFieldViewColumnSetCollection) m_viewColumnSets; }
		}

		/// <summary>
		/// Gets a <see cref="bool"/> values indicating whether this
		/// <see cref="StructField"/> instance has <see cref="DataObjects.NET.DatabaseModel.Table"/>
		/// and <see cref="DataObjects.NET.DatabaseModel.View"/> columns built
		/// and available for use.
		/// </summary>
		/// <remarks>Remains <see langword="true"/> after the <see cref="Lock"/> method was
		/// called.</remarks>
		public override bool IsBuilt {
			get { return m_columnSets!=null; }
		}

		/// <summary>
		/// Performs initial building of this <see cref="StructFieldRelationDescriptor"/> instance.
		/// <seealso cref="DataObjects.NET.Builders"/>
		/// </summary>
		/// <param name="builder">The builder being builds the model currently.</param>
		public override void Build(DatabaseModelBuilder builder)
		{
			StructField field = Field as StructField;
			Field rootField = field.RootField;
			bool isExternal = rootField is ExternalField;
			// Only an external root field with a PairTo waits. The wait is on the same-named field
			// of the paired type; if that type has no such field, the struct builds normally.
			Field pairTo = isExternal && rootField is IPairToAllowed ? ((rootField as IPairToAllowed).PairTo) : null;
			if (pairTo != null) {
				pairTo = pairTo.Type.Fields[field.AbsoluteName];
			}
			if (pairTo != null && !pairTo.IsDatabaseModelBuilt) {
				// Returning here leaves m_columnSets null, so IsBuilt stays false until a later
				// build.
				builder.RegisterDatabaseModelNodeDependency(pairTo, field);
				return;
			}

			m_columnSets = new StructFieldColumnSetCollection(this);
			m_viewColumnSets = new StructFieldViewColumnSetCollection(this);
			// A translatable root gives one column set per configured culture; otherwise the sets
			// are keyed by the entries of NullCultureList.
			IList cultureList = rootField.Translatable ? builder.Domain.Configuration.Cultures : (IList) FieldRelationDescriptor.NullCultureList;

			foreach (Culture culture in cultureList) {
				ColumnSets.Add(new StructFieldColumnSet(culture));
				ViewColumnSets.Add(new StructFieldViewColumnSet(culture));
			}

			// Each contained field is built before its sets are read. Its per-culture column and
			// view sets are appended in ContainedFields order to this struct's set for the same
			// culture.
			foreach (Field contained in field.ContainedFields) {
				// The recursive call
				contained.BuildDatabaseModel(builder);
				foreach (Culture culture in cultureList) {
					// Copying contained columns to this structField
					StructFieldColumnSet structColumnSet = ColumnSets[culture];
					structColumnSet.ContainedColumnSets.Add(
						contained.DatabaseRelationDescriptor.ColumnSets[culture]);

					StructFieldViewColumnSet structViewColumnSet = ViewColumnSets[culture];
					structViewColumnSet.ContainedColumns.Add(
						contained.DatabaseRelationDescriptor.ViewColumnSets[culture]);
				}
			}
		}

		/// <summary>
		/// Locks this <see cref="StructField"/> instance, so that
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
			// Requires Build to have run. Table and view sets are both locked.
			this.m_columnSets.Lock(recursive);
			this.m_viewColumnSets.Lock(recursive);
		}

		internal override void CopyRelatedObjects(FieldRelationDescriptor relationDescriptor)
		{
			StructFieldRelationDescriptor descriptor = relationDescriptor as StructFieldRelationDescriptor;
			if (descriptor == null)
				throw new ArgumentException("The descriptor specified is null or not StructFieldRelationDescriptor descendant.", "relationDescroptor");
			// Both collections are shared by reference. A null descriptor or one of another type
			// throws.
			this.m_columnSets = descriptor.m_columnSets;
			this.m_viewColumnSets = descriptor.m_viewColumnSets;
		}

		/// <summary>
		/// Outputs the contents of
		/// <see cref="StructField"/> object into the given <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="output">A writer to output to.</param>
		/// <param name="indent">The indentation to use.</param>
		public override void Dump(TextWriter output, string indent)
		{
			// Output column information
			output.WriteLine(indent + "Related Columns:");
			this.m_columnSets.Dump(output, indent + " ");
			output.WriteLine(indent + "Related View Columns:");
			this.m_viewColumnSets.Dump(output, indent + " ");
		}

		/// <summary>
		/// Initializes new instance of this class with specified parameters.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> instance this
		/// <see cref="StructFieldRelationDescriptor"/> instance describes
		/// connection for.</param>
		public StructFieldRelationDescriptor(StructField field)
			:base(field)
		{
		}
	}
}

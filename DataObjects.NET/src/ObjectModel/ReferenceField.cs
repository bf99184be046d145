using System;
using System.Collections;

using DataObjects.NET.Attributes;
using DataObjects.NET.Database;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> that refers to a persistent object (ID and, optionally, TypeID columns).
	/// </summary>
	[Serializable]
	public sealed class ReferenceField : Field, IReferenceHolderField, IPairToAllowed
	{
		private Type referedObjectModelType;
		private AutoFixupAction autoFixupAction = AutoFixupAction.Clear;

		/// <summary>
		/// Gets or sets the object model type of the referred objects.
		/// </summary>
		public Type ReferedObjectModelType
		{
			get { return referedObjectModelType; }
			set
			{
				if (IsLocked) throw new DataObjects.NET.Exceptions.InstanceIsLockedException("Instance is locked.");
				referedObjectModelType = value;
			}
		}

		/// <summary>
		/// Gets the action taken on the reference when the referred object is removed.
		/// </summary>
		public AutoFixupAction AutoFixupAction
		{
			get { return autoFixupAction; }
		}

		/// <summary>
		/// Always <see langword="null"/>: a reference field is not paired.
		/// </summary>
		public Field PairTo
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the <see cref="ReferenceFieldRelationDescriptor"/> of the field.
		/// </summary>
		public new ReferenceFieldRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (ReferenceFieldRelationDescriptor) dbRelationDescriptor; }
		}

		internal override IDatabaseRelationDescriptor CreateDatabaseRelationDescriptorInstance()
		{
			return new ReferenceFieldRelationDescriptor(this);
		}

		/// <summary>
		/// Adds the ID (and TypeID) column values of the referred <see cref="Key"/> (null: no object).
		/// </summary>
		protected internal override void InternalValueToRecord(Session session, DataObject dataObject, Culture culture, object value, ColumnValueDictionary columnValues)
		{
			ReferenceFieldColumnSet columnSet = DatabaseRelationDescriptor.ColumnSets[RootField.Translatable ? culture : null];
			columnValues.Add(columnSet.IdColumn, value == null ? (object) DBNull.Value : ((Key) value).ID);
			if (columnSet.TypeIdColumn != null)
				columnValues.Add(columnSet.TypeIdColumn, value == null ? (object) DBNull.Value : ((Key) value).TypeID);
		}

		/// <summary>
		/// Reads the <see cref="Key"/> of the referred object; null when there is none.
		/// </summary>
		protected internal override object InternalValueFromRecord(Session session, DataObject dataObject, Culture culture, IDictionary record)
		{
			object id = record[DatabaseRelationDescriptor.ViewColumnSets[RootField.Translatable ? culture : null].IdColumn.Name];
			if (id == null || id == DBNull.Value) return null;
			return new Key(Convert.ToInt64(id));
		}

		/// <inheritdoc/>
		protected internal override void BuildAttributes()
		{
			base.BuildAttributes();
			AutoFixupAttribute autoFixupAttribute = (AutoFixupAttribute) GetAttribute(typeof(AutoFixupAttribute));
			if (autoFixupAttribute != null) autoFixupAction = autoFixupAttribute.Action;
		}

		/// <inheritdoc/>
		protected internal override void CopyFromAncestorField()
		{
			base.CopyFromAncestorField();
			ReferenceField ancestor = (ReferenceField) AncestorField;
			referedObjectModelType = ancestor.referedObjectModelType;
			autoFixupAction = ancestor.autoFixupAction;
		}

		/// <summary>
		/// Creates a nullable reference field.
		/// </summary>
		public ReferenceField()
		{
			Nullable = true;
		}
	}
}

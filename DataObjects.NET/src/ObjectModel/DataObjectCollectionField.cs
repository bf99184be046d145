using System;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> holding a collection of persistent objects, stored in an owner-item table.
	/// </summary>
	[Serializable]
	public sealed class DataObjectCollectionField : ExternalField, ICollectionField, IPairToAllowed
	{
		private Type itemObjectModelType;

		/// <summary>
		/// Always <see langword="null"/>: the collection is not paired.
		/// </summary>
		public Field PairTo
		{
			get { return null; }
		}

		/// <summary>
		/// Gets or sets the object model type of the items.
		/// </summary>
		public Type ItemObjectModelType
		{
			get { return itemObjectModelType; }
			set
			{
				if (IsLocked) throw new DataObjects.NET.Exceptions.InstanceIsLockedException("Instance is locked.");
				itemObjectModelType = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="DataObjectCollectionFieldRelationDescriptor"/> of the field.
		/// </summary>
		public new DataObjectCollectionFieldRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (DataObjectCollectionFieldRelationDescriptor) dbRelationDescriptor; }
		}

		internal override IDatabaseRelationDescriptor CreateDatabaseRelationDescriptorInstance()
		{
			return new DataObjectCollectionFieldRelationDescriptor(this);
		}

		/// <inheritdoc/>
		public string GetOwnerIdColumnName(Culture culture)
		{
			return DatabaseRelationDescriptor.ColumnSets[Translatable ? culture : null].OwnerIdColumn.Name;
		}

		/// <inheritdoc/>
		public string GetItemIdColumnName(Culture culture)
		{
			return DatabaseRelationDescriptor.ColumnSets[Translatable ? culture : null].ItemIdColumn.Name;
		}

		/// <inheritdoc/>
		protected internal override void CopyFromAncestorField()
		{
			base.CopyFromAncestorField();
			DataObjectCollectionField ancestor = (DataObjectCollectionField) AncestorField;
			itemObjectModelType = ancestor.itemObjectModelType;
		}
	}
}

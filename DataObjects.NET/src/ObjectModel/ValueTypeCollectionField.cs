using System;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> holding a collection of values, stored in its own table; the item
	/// members are its contained fields ("Value" for a primitive item type).
	/// </summary>
	[Serializable]
	public sealed class ValueTypeCollectionField : ExternalField, ICollectionField, IHasContainedFieldsField
	{
		/// <summary>
		/// Always <see langword="null"/>: the owner columns are made by the relation descriptor.
		/// </summary>
		public ReferenceField OwnerField
		{
			get { return null; }
		}

		/// <summary>
		/// Always <see langword="false"/>: every item has an owner.
		/// </summary>
		public bool AllowNullOwner
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the <see cref="ValueTypeCollectionFieldRelationDescriptor"/> of the field.
		/// </summary>
		public new ValueTypeCollectionFieldRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (ValueTypeCollectionFieldRelationDescriptor) dbRelationDescriptor; }
		}

		internal override IDatabaseRelationDescriptor CreateDatabaseRelationDescriptorInstance()
		{
			return new ValueTypeCollectionFieldRelationDescriptor(this);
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
	}
}

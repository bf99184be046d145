using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> holding a collection of values, stored in its own table; the item
	/// members are its contained fields ("Value" for a primitive item type).
	/// </summary>
	[Serializable]
	public sealed class ValueTypeCollectionField : ExternalField, ICollectionField, IHasContainedFieldsField
	{
		private ReferenceField ownerField;
		private bool allowNullOwner;
		private System.Type itemType;

		/// <inheritdoc/>
		public override byte FieldTypeID
		{
			get { return 5; }
		}

		/// <summary>
		/// Gets the contained field that refers to the owner, or <see langword="null"/> when the
		/// owner columns are made by the relation descriptor.
		/// </summary>
		public ReferenceField OwnerField
		{
			get { return ownerField; }
		}

		/// <summary>
		/// Gets a value indicating whether an item may have no owner.
		/// </summary>
		public bool AllowNullOwner
		{
			get { return allowNullOwner; }
		}

		/// <summary>
		/// Gets or sets the item type (from <see cref="DataObjects.NET.Attributes.PropertyTypeAttribute"/>).
		/// </summary>
		public System.Type ItemType
		{
			get { return itemType; }
			set
			{
				if (IsLocked) throw new DataObjects.NET.Exceptions.InstanceIsLockedException("Instance is locked.");
				itemType = value;
			}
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

		/// <inheritdoc/>
		protected internal override void CopyFromAncestorField()
		{
			base.CopyFromAncestorField();
			ValueTypeCollectionField ancestor = (ValueTypeCollectionField) AncestorField;
			allowNullOwner = ancestor.allowNullOwner;
			itemType = ancestor.itemType;
		}

		/// <summary>
		/// Creates a value collection field.
		/// </summary>
		public ValueTypeCollectionField()
		{
		}

		private ValueTypeCollectionField(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}

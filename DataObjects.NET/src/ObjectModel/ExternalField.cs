using System;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Base class of the fields stored in their own tables.
	/// </summary>
	[Serializable]
	public abstract class ExternalField : Field
	{
		private System.Type itemType;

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
		/// Gets the <see cref="ExternalFieldRelationDescriptor"/> of the field.
		/// </summary>
		public new ExternalFieldRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (ExternalFieldRelationDescriptor) dbRelationDescriptor; }
		}

		/// <inheritdoc/>
		protected internal override void CopyFromAncestorField()
		{
			base.CopyFromAncestorField();
			itemType = ((ExternalField) AncestorField).itemType;
		}
	}
}

using System;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Converts field values on their way to and from the storage
	/// (attached to a property by <see cref="DataObjects.NET.Attributes.TypeModifierAttribute"/>).
	/// </summary>
	[Serializable]
	public abstract class StorageValueModifier
	{
		/// <summary>
		/// Converts a property value to the value to store.
		/// </summary>
		public abstract object ConvertToStorageValue(Session session, DataObject dataObject, string fieldName, Culture culture, object value);

		/// <summary>
		/// Converts a stored value back to the property value.
		/// </summary>
		public abstract object ConvertFromStorageValue(Session session, DataObject dataObject, string fieldName, Culture culture, object value);
	}
}

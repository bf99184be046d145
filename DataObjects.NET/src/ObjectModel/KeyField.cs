using System;

using DataObjects.NET.Database;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// The "Key" system <see cref="Field"/> of a persistent type: the ID and TypeID columns.
	/// </summary>
	[Serializable]
	public sealed class KeyField : Field
	{
		private Field instanceIDField;
		private Field instanceTypeIDField;

		/// <summary>
		/// Gets the field that defines the ID column.
		/// </summary>
		public Field InstanceIDField
		{
			get { return instanceIDField; }
		}

		/// <summary>
		/// Gets the field that defines the TypeID column.
		/// </summary>
		public Field InstanceTypeIDField
		{
			get { return instanceTypeIDField; }
		}

		/// <summary>
		/// Gets the ID column of the type's table.
		/// </summary>
		public Column IdColumn
		{
			get { return DatabaseRelationDescriptor.ColumnSets[0].IdColumn; }
		}

		/// <summary>
		/// Gets the TypeID column.
		/// </summary>
		public Column TypeIdColumn
		{
			get { return DatabaseRelationDescriptor.ColumnSets[0].TypeIdColumn; }
		}

		/// <summary>
		/// Gets the <see cref="KeyFieldRelationDescriptor"/> of the field.
		/// </summary>
		public new KeyFieldRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (KeyFieldRelationDescriptor) dbRelationDescriptor; }
		}

		internal override IDatabaseRelationDescriptor CreateDatabaseRelationDescriptorInstance()
		{
			return new KeyFieldRelationDescriptor(this);
		}

		/// <summary>
		/// Adds the TypeID column value of the <see cref="Key"/>; the persister writes the ID columns from the key.
		/// </summary>
		protected internal override void InternalValueToRecord(Session session, DataObject dataObject, Culture culture, object value, ColumnValueDictionary columnValues)
		{
			Column typeIdColumn = ((KeyField) DeclaredField).TypeIdColumn;
			if (typeIdColumn != null)
				columnValues.Add(typeIdColumn, ((Key) value).TypeID);
		}

		/// <summary>
		/// The key of the hosting type must be built first; TypeRelationDescriptor builds the
		/// hosting type before a type that shares its table.
		/// </summary>
		internal void RegisterDatabaseModelDependency(KeyField keyField)
		{
			throw new InvalidOperationException(String.Format(
				"Key of type \"{0}\" is built before the key of its hosting type \"{1}\".", Type.Name, keyField.Type.Name));
		}

		/// <summary>
		/// Creates a key field with an Int64 "ID" and an Int32 "TypeID" part.
		/// </summary>
		public KeyField()
		{
			instanceIDField = new Int64Field();
			instanceIDField.Name = "ID";
			instanceTypeIDField = new Int32Field();
			instanceTypeIDField.Name = "TypeID";
		}
	}
}

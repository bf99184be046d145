using System;
using System.IO;
using System.Runtime.Serialization;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> that is associated with <see cref="Int32"/> type.
	/// </summary>
	[Serializable]
	public sealed class Int32Field : NumericField
	{
		/// <summary>
		/// Gets the type id for this instance; the value for each standard field type is hardcoded.
		/// </summary>
		public override byte FieldTypeID
		{
			get { return 11; }
		}

		/// <summary>
		/// Gets the associated types of the instance.
		/// </summary>
		public override System.Type[] GetAssociatedTypes()
		{
			return new System.Type[] {typeof(Int32)};
		}

		/// <summary>
		/// Gets the <see cref="Column"/> object that defines the basic column for the instance.
		/// </summary>
		public override Column GetBaseColumn()
		{
			Column result = new Column();
			result.SqlType = SqlType.Int32;
			return result;
		}

		internal override object CreateDefaultInternalValue(Culture culture, DataObject owner)
		{
			return (Int32)0;
		}

		internal override object CreateDefaultInternalValue(Culture culture, DataObjects.NET.Offline.DataObject owner)
		{
			return (Int32)0;
		}

		/// <summary>
		/// Creates the null substitute value: null for a nullable field exposed as Nullable&lt;T&gt;, else 0.
		/// </summary>
		public override object CreateNullSubstitution()
		{
			if (Nullable && ExternalType != null && ExternalType.IsGenericType && (ExternalType.GetGenericTypeDefinition() == typeof(Nullable<>)))
				return null;
			return (Int32)0;
		}

		/// <summary>
		/// Reads a mark byte (0 for null) and the value.
		/// </summary>
		protected internal override object InternalValueFromStream(Session session, DataObject dataObject, Culture culture, BinaryReader binaryReader)
		{
			object result = (binaryReader.ReadByte() == 0) ? null : (object)binaryReader.ReadInt32();
			if (this.StorageValueModifier != null)
				result = this.StorageValueModifier.ConvertFromStorageValue(session, dataObject, this.AbsoluteName, culture, result);
			return result;
		}

		/// <summary>
		/// Writes a mark byte (0 for null) and the value.
		/// </summary>
		protected internal override void InternalValueToStream(Session session, DataObject dataObject, Culture culture, object value, BinaryWriter binaryWriter)
		{
			if (this.StorageValueModifier != null)
				value = this.StorageValueModifier.ConvertToStorageValue(session, dataObject, this.AbsoluteName, culture, value);
			binaryWriter.Write((value == null) ? (byte)0 : (byte)1);
			if (value != null)
				binaryWriter.Write((Int32)value);
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Int32Field()
		{
		}

		private Int32Field(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}

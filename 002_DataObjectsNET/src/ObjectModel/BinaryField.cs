using System;
using System.IO;
using System.Runtime.Serialization;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> that is associated with <see cref="byte"/>[] type (a long binary column).
	/// </summary>
	[Serializable]
	public sealed class BinaryField : PrimitiveField
	{
		/// <summary>
		/// Gets the type id for this instance; the value for each standard field type is hardcoded.
		/// </summary>
		public override byte FieldTypeID
		{
			get { return 13; }
		}

		/// <summary>
		/// Gets the associated types of the instance.
		/// </summary>
		public override System.Type[] GetAssociatedTypes()
		{
			return new System.Type[] {typeof(byte[])};
		}

		/// <summary>
		/// Gets the <see cref="Column"/> object that defines the basic column for the instance.
		/// </summary>
		public override Column GetBaseColumn()
		{
			Column result = new Column();
			result.SqlType = SqlType.Image;
			return result;
		}

		/// <summary>
		/// A long binary column is not indexed.
		/// </summary>
		public override bool CanBeIndexed()
		{
			return false;
		}

		/// <summary>
		/// Creates the null substitute value: null for a nullable field, else an empty array.
		/// </summary>
		public override object CreateNullSubstitution()
		{
			return Nullable ? null : new byte[0];
		}

		/// <summary>
		/// Reads a mark byte (0 for null), the length and the bytes.
		/// </summary>
		protected internal override object InternalValueFromStream(Session session, DataObject dataObject, Culture culture, BinaryReader binaryReader)
		{
			object result = null;
			if (binaryReader.ReadByte() != 0)
				result = binaryReader.ReadBytes(binaryReader.ReadInt32());
			if (this.StorageValueModifier != null)
				result = this.StorageValueModifier.ConvertFromStorageValue(session, dataObject, this.AbsoluteName, culture, result);
			return result;
		}

		/// <summary>
		/// Writes a mark byte (0 for null), the length and the bytes.
		/// </summary>
		protected internal override void InternalValueToStream(Session session, DataObject dataObject, Culture culture, object value, BinaryWriter binaryWriter)
		{
			if (this.StorageValueModifier != null)
				value = this.StorageValueModifier.ConvertToStorageValue(session, dataObject, this.AbsoluteName, culture, value);
			byte[] bytes = (byte[])value;
			binaryWriter.Write((bytes == null) ? (byte)0 : (byte)1);
			if (bytes != null)
			{
				binaryWriter.Write(bytes.Length);
				binaryWriter.Write(bytes);
			}
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public BinaryField()
		{
		}

		private BinaryField(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}

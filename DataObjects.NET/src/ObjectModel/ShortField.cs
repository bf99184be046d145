using System;
using System.IO;
using System.Runtime.Serialization;
using DataObjects.NET.Core;
using DataObjects.NET.ObjectModel;
using DataObjects.NET.ObjectModel.Internals;
using DataObjects.NET.Database;
using DataObjects.NET.ExecutionModel;
using DataObjects.NET.CodeBuilder;
using DataObjects.NET.QueryModel;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.SchemaModel;
using DataObjects.NET.SchemaModel.Internals;
using DataObjects.NET.Exceptions;
using DataObjects.NET.StorageModel;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> that is associated with <see cref="Int16"/> and <see cref="UInt16"/> types.	
	/// </summary>
	[Serializable]
	public sealed class ShortField : NumericField
	{
		#region Public properties

		/// <summary>
		/// Gets the type id for this instance. This property is is built at domain build time and can not be changed
		/// at a runtime. The value for each standard field type is hardcoded.
		/// </summary>
		/// <value>Returns hardcoded value <see cref="Int16">0x0f (15)</see>.</value>
		public override byte FieldTypeID
		{
			get
			{
				// Hardcoded id for this field kind. Single and string fields use 16 and 17, so
				// this value must not collide with them.
				return 15;
			}
		} // property FieldTypeID

		#endregion

		/// <summary>
		/// Gets the associated types of the instance. An associated type
		/// is a type, which can be used by external code to work with the parent type.
		/// </summary>
		/// <returns>An array of <see cref="Type"/>s (Int16 and UInt16)</returns>
		public override System.Type[] GetAssociatedTypes()
		{
			return new System.Type[] {typeof(Int16), typeof(UInt16)};
		} // method GetAssociatedTypes

		/// <summary>
		/// Gets the <see cref="Column"/> object that defines the basic column for the instance.
		/// </summary>
		/// <returns><see cref="Column"/> object for the instance.</returns>
		public override Column GetBaseColumn()
		{
			Column result = new Column();
			// Only a UInt16 source maps to UnsignedSmallInt. Int16, or any other source, gets
			// SmallInt.
			result.SqlType = (typeof(UInt16) == SourceType) ? SqlType.UnsignedSmallInt : SqlType.SmallInt;
			return result;
		} // method GetBaseColumn

		/// <summary>
		/// Creates the default internal value for an instance of the parent <see cref="Type"/> owning the instance
		/// regarding current <see cref="Field"/> definition, current <see cref="Field.SourceType"/> and the specified <paramref name="culture"/>.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="owner">Owner for <see cref="Entity"/> linked internal value.</param>
		/// <returns>Default internal value.</returns>
		internal override object CreateDefaultInternalValue(Culture culture, DataObject owner)
		{
			// The boxed zero must match SourceType exactly, because unboxing to the other 16-bit
			// type throws. Any source other than Int16 gets UInt16.
			if (typeof(Int16) == SourceType)
			{
				return (Int16)0;
			}
			else
			{
				return (UInt16)0;
			}
		} // method CreateDefaultInternalValue

		/// <summary>
		/// Creates the default internal value for an instance of the parent <see cref="DataObjects.NET.Offline.DataObject"/> type owning the instance
		/// regarding current <see cref="Field"/> definition, current <see cref="Field.SourceType"/> and the specified <paramref name="culture"/>.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="owner">Owner for <see cref="Entity"/> linked internal value.</param>
		/// <returns>Default internal value.</returns>
		internal override object CreateDefaultInternalValue(Culture culture, DataObjects.NET.Offline.DataObject owner)
		{
			if(typeof(Int16) == SourceType)
				return (Int16)0;
			else
				return (UInt16)0;
		} // method CreateDefaultInternalValue

		/// <summary>
		/// Creates the null substitute value for the current instance
		/// regarding current <see cref="Field.SourceType">source</see>
		/// and other related members. 
		/// </summary>
		/// <returns>Null substitute.</returns>
		public override object CreateNullSubstitution()
		{
			// Null is returned only for a nullable field exposed as Nullable<T>. A plain Int16 or
			// UInt16 cannot hold null, so zero stands in.
			if (Nullable && ExternalType.IsGenericType && (ExternalType.GetGenericTypeDefinition() == typeof(Nullable<>)))
			{
				return null;
			}
			else
			{
				if (typeof(Int16) == SourceType)
				{
					return (Int16)0;
				}
				else
				{
					return (UInt16)0;
				}
			}
		} // method CreateNullSubstitution

		/// <summary>
		/// Gets the value of the instance
		/// from the specified <paramref name="session"/>,
		/// <paramref name="dataObject"/>
		/// and <paramref name="culture">culture</paramref> together with
		/// current field's <see cref="Field.SourceType">source</see>
		/// and other related members.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="dataObject">The data object.</param>
		/// <param name="culture">The culture.</param>
		/// <param name="binaryReader">The binary reader.</param>
		/// <returns>
		/// <see cref="Field.SourceType">Source</see>-typed
		/// prepared value.
		/// </returns>
		protected internal override object InternalValueFromStream(Session session, DataObject dataObject, Culture culture, BinaryReader binaryReader)
		{
			// Stream format is one mark byte (0 for null, 1 for Int16, 2 for UInt16), then the
			// 2-byte value. Any other mark yields null and nothing more is read.
			byte mark = binaryReader.ReadByte();
			object result = null;
			if (mark == 1)
			{
				result = binaryReader.ReadInt16();
			}
			else if (mark == 2)
			{
				result = binaryReader.ReadUInt16();
			}
			// The modifier runs after decoding here and before encoding on write, so the two paths
			// stay inverse steps of each other.
			if (this.StorageValueModifier != null)
			{
				result = this.StorageValueModifier.ConvertFromStorageValue(session, dataObject, this.AbsoluteName, culture, result);
			}
			return result;
		} // method InternalValueFromStream

		/// <summary>
		/// Sets the value of passed <paramref name="value"/>
		/// to the specified <paramref name="session"/>,
		/// <paramref name="dataObject"/>
		/// and <paramref name="culture">culture</paramref> together with current
		/// field's <see cref="Field.SourceType">source</see>
		/// and other related members.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="dataObject">The data object.</param>
		/// <param name="culture">The culture.</param>
		/// <param name="value"></param>
		/// <param name="binaryWriter"></param>
		protected internal override void InternalValueToStream(Session session, DataObject dataObject, Culture culture, object value, BinaryWriter binaryWriter)
		{
			if (this.StorageValueModifier != null)
			{
				value = this.StorageValueModifier.ConvertToStorageValue(session, dataObject, this.AbsoluteName, culture, value);
			}
			// Null is tested after the modifier, so the mark reflects the value actually stored.
			if (value == null)
			{
				binaryWriter.Write((byte)0);
				return;
			}
			if (value is Int16)
			{
				binaryWriter.Write((byte)1);
				binaryWriter.Write((Int16)value);
			}
			else
			{
				binaryWriter.Write((byte)2);
				binaryWriter.Write((UInt16)value);
			}
		} // method InternalValueToStream

		#region Constructors

		/// <summary>
		/// <see cref="Activator"/> constructor. 
		/// </summary>
		public ShortField()
		{
		} // constructor

		/// <summary>
		/// Deserialization constructor. 
		/// </summary>
		private ShortField(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		} // constructor

		#endregion
	} // class ShortField
}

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
	/// <see cref="Field"/> that is associated with <see cref="Single"/> value type.
	/// </summary>
	[Serializable]
	public sealed class SingleField : NumericField
	{
		#region Public properties

		/// <summary>
		/// Gets the type id for this instance. This property is is built at domain build time and can not be changed
		/// at a runtime. The value for each standard field type is hardcoded.
		/// </summary>
		/// <value>Returns hardcoded value <see cref="Single">0x10 (16)</see>.</value>
		public override byte FieldTypeID
		{
			get
			{
				// Hardcoded id for single fields. Short and string fields use 15 and 17.
				return 16;
			}
		} // property FieldTypeID

		#endregion

		#region Public methods

		/// <summary>
		/// Gets the <see cref="Column"/> object that defines the basic column for the instance.
		/// </summary>
		/// <returns><see cref="Column"/> object for the instance.</returns>
		public override Column GetBaseColumn()
		{
			Column result = new Column();
			// Every Single maps to the Float SQL type, with no alternative mapping to choose.
			result.SqlType = SqlType.Float;
			return result;
		} // method GetBaseColumn

		/// <summary>
		/// Gets the associated types of the instance. An associated type
		/// is a type, which can be used by external code to work with the parent type. 
		/// </summary>
		/// <returns>An array contains a single <see cref="Type"/> <see cref="System.Single"/>.</returns>
		public override System.Type[] GetAssociatedTypes()
		{
			return new System.Type[1] {typeof(Single)};
		} // method GetAssociatedTypes

		/// <summary>
		/// Creates the default internal value for an instance of the parent <see cref="Type"/> owning the instance
		/// regarding current <see cref="Field"/> definition, current <see cref="Field.SourceType"/> and the specified <paramref name="culture"/>.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="owner">Owner for <see cref="Entity"/> linked internal value.</param>
		/// <returns>Default internal value.</returns>
		internal override object CreateDefaultInternalValue(Culture culture, DataObject owner)
		{
			// Boxed as Single rather than int, so a later unboxing to Single does not throw.
			return (Single)0;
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
				return (Single)0;
		} // method CreateDefaultInternalValue

		/// <summary>
		/// Creates the null substitute value for the current instance
		/// regarding current <see cref="Field.SourceType">source</see>
		/// and other related members. 
		/// </summary>
		/// <returns>Null substitute.</returns>
		public override object CreateNullSubstitution()
		{
			// Null only for a nullable field whose external type is Nullable<Single>. Otherwise 0
			// is returned, since a plain Single cannot be null.
			if (Nullable && ExternalType.IsGenericType && (ExternalType.GetGenericTypeDefinition() == typeof(Nullable<>)))
			{
				return null;
			}
			else
			{
				return (Single)0;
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
			// Stream format is a mark byte, 0 for null, followed by a 4-byte Single for any other
			// mark. Marks other than 0 and 1 are still read as a present value.
			object result = (binaryReader.ReadByte() == 0) ? null : (object)binaryReader.ReadSingle();
			// The modifier is applied after decoding, mirroring the write path where it runs
			// before encoding.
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
			// The mark is written after the modifier, so it matches the stored value. Example:
			// 1.5f is written as 01 00 00 C0 3F, and null is the single byte 00.
			binaryWriter.Write((value == null) ? (byte)0 : (byte)1);
			if (value != null)
			{
				// The value must be a boxed Single at this point. Unboxing any other numeric type
				// throws InvalidCastException.
				binaryWriter.Write((Single)value);
			}
		} // method InternalValueToStream

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public SingleField()
		{
		} // constructor

		/// <summary>
		/// Deserialization constructor.  
		/// </summary>
		private SingleField(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		} // constructor

		#endregion
	} // class SingleField
}

using System;
using System.IO;
using System.Runtime.Serialization;
using DataObjects.NET.Attributes;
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
	/// <see cref="Field"/> that is associated with <see cref="String"/> <see cref="Type"/>.
	/// </summary>
	[Serializable]
	public sealed class StringField : PrimitiveField, ISqlTypeAllowedField, ILengthAllowedField, IHasLoadOnDemandThreshold
	{
		/// <summary>
		/// Defaults to VarChar with length 0, which GetBaseColumn turns into a driver-dependent
		/// size.
		/// </summary>
		private SqlType sqlType = SqlType.VarChar;
		private int length;

		#region Public property

		/// <summary>
		/// Gets the type id for this instance. This property is is built at domain build time and can not be changed
		/// at a runtime. The value for each standard field type is hardcoded.
		/// </summary>
		/// <value>Returns hardcoded value <see cref="String">0x11 (17)</see>.</value>
		public override byte FieldTypeID
		{
			get
			{
				return 17;
			}
		} // property FieldTypeID

		/// <summary>
		/// Gets or sets the SQL type of the column that stores the field value.
		/// Text and maximal-length types reset <see cref="Length"/> to 0.
		/// </summary>
		public SqlType SqlType
		{
			get
			{
				return sqlType;
			}
			set
			{
				if (IsLocked)
				{
					throw new InstanceIsLockedException("Instance is locked.");
				}
				if (value != SqlType.Char && value != SqlType.VarChar && value != SqlType.Text && value != SqlType.VarCharMax &&
					value != SqlType.AnsiChar && value != SqlType.AnsiVarChar && value != SqlType.AnsiText && value != SqlType.AnsiVarCharMax)
				{
					throw new ObjectModelBuilderException(
						String.Format("Illegal SqlType attribute value: {0}.", value));
				}
				// This runs after the type list check, so only string SQL types reach the driver
				// query.
				if (!Type.Model.Domain.DriverInfo.SupportsSqlType(value))
				{
					throw new ObjectModelBuilderException(
						String.Format("Illegal SqlType attribute value: {0}.This value is not supported by the current driver.", value));
				}
				sqlType = value;
				// Text and maximal-length types carry no size, so any earlier Length is cleared.
				// Going through the property keeps its lock and range checks.
				if (sqlType == SqlType.Text || sqlType == SqlType.VarCharMax || sqlType == SqlType.AnsiText || sqlType == SqlType.AnsiVarCharMax)
				{
					Length = 0;
				}
			}
		} // property SqlType

		/// <summary>
		/// Gets or sets the length of the column that stores the field value.
		/// 0 means the default length.
		/// </summary>
		public int Length
		{
			get
			{
				return length;
			}
			set
			{
				if (IsLocked)
				{
					throw new InstanceIsLockedException("Instance is locked.");
				}
				if (value < 0)
				{
					throw new ObjectModelBuilderException("Length should be a positive number.");
				}
				// Only Text types reject a nonzero length here. VarCharMax accepts one and is
				// rejected later in GetBaseColumn.
				if ((sqlType == SqlType.Text || sqlType == SqlType.AnsiText) && value != 0)
				{
					throw new DatabaseModelBuilderException(
						String.Format("Length for {0} should be 0 (default).", sqlType));
				}
				length = value;
			}
		} // property Length

		#endregion

		#region Public methods

		/// <summary>
		/// Gets the associated types of the instance. An associated type
		/// is a type, which can be used by external code to work with the parent type. 
		/// </summary>
		/// <returns>An array contains a single <see cref="Type"/> <see cref="System.String"/>.</returns>
		public override System.Type[] GetAssociatedTypes()
		{
			return new System.Type[1] {typeof(String)};
		} // method GetAssociatedTypes

		/// <summary>
		/// Gets the <see cref="Type"/> array of attribute types , objects of which could be instantiated and passed to 
		/// the <see cref="Field"/> constructor along with the instance of the <see cref="Type"/>.
		/// Actually, these are the attributes attached to the field by default.
		/// </summary>
		/// <returns>
		/// Array of <see cref="Type"/> that denotes a set of field attributes.
		/// </returns>
		public override System.Type[] GetAllowedAttributeTypes()
		{
			return new System.Type[]
			{
				typeof(NullableAttribute),
				typeof(ChangesTrackingAttribute),
				typeof(LoadOnDemandAttribute),
				typeof(TranslatableAttribute),
				typeof(CollatableAttribute),
				typeof(SqlTypeAttribute),
				typeof(LengthAttribute)
			};
		} // method GetAllowedAttributeTypes

		#endregion

		#region Protected methods

		/// <summary>
		/// Copies the field settings from the ancestor field.
		/// </summary>
		protected internal override void CopyFromAncestorField()
		{
			base.CopyFromAncestorField();
			// The fields are copied directly, bypassing the setters' lock, driver and length
			// checks.
			StringField ancestor = (StringField)AncestorField;
			sqlType = ancestor.sqlType;
			length = ancestor.length;
		} // method CopyFromAncestorField

		/// <summary>
		/// Builds attributes and makes essential data validation.
		/// </summary>
		protected internal override void BuildAttributes()
		{
			base.BuildAttributes();
			// This runs before the attributes are read, so on a driver that treats empty strings
			// as null the field is already nullable.
			EnforceDatabaseDriverLimits();
			SqlTypeAttribute sqlTypeAttribute = (SqlTypeAttribute)GetAttribute(typeof(SqlTypeAttribute));
			if (sqlTypeAttribute != null)
			{
				// SqlType is applied before Length. Setting a Text or maximal type clears Length,
				// and the Length check depends on the final SQL type. In the reverse order an
				// explicit length would be wiped or wrongly rejected.
				SqlType = sqlTypeAttribute.SqlType;
			}
			LengthAttribute lengthAttribute = (LengthAttribute)GetAttribute(typeof(LengthAttribute));
			if (lengthAttribute != null)
			{
				Length = lengthAttribute.Length;
			}
			CollatableAttribute collatableAttribute = (CollatableAttribute)GetAttribute(typeof(CollatableAttribute));
			if (collatableAttribute != null)
			{
				Collatable = collatableAttribute.Collatable;
			}
			// Collatable and Translatable exclude each other. The check follows the Collatable
			// attribute so it sees the final value.
			if (Collatable && Translatable)
			{
				throw new DatabaseModelBuilderException(
					String.Format(
						"Field \"{0}\" is marked by both Translatable and SingleCollation attributes.",
						Name));
			}
		}

		/// <summary>
		/// Enforces database driver limits.
		/// </summary>
		protected internal override void EnforceDatabaseDriverLimits()
		{
			base.EnforceDatabaseDriverLimits();
			// Such drivers cannot keep an empty string apart from null, so the field is made
			// nullable. CreateNullSubstitution then returns null instead of String.Empty.
			if (!Nullable && Type.Model.Domain.DriverInfo.EmptyStringIsNull)
			{
				Nullable = true;
			}
		} // method EnforceDatabaseDriverLimits


		/// <summary>
		/// Gets the <see cref="Column"/> object that defines the basic column for the instance.
		/// </summary>
		/// <returns><see cref="Column"/> object for the instance.</returns>
		public override Column GetBaseColumn()
		{
			Column result = new Column();
			result.SqlType = this.SqlType;
			result.Size = Length;
			// Length 0 means the default size: 64 for Char, and for VarChar 256 when the driver
			// counts variable data in row length, else the driver's VarCharLength. Text and
			// maximal types keep size 0.
			if (result.Size == 0)
			{
				switch (result.SqlType)
				{
					case SqlType.Char:
					case SqlType.AnsiChar:
						result.Size = 64;
						break;

					case SqlType.VarChar:
					case SqlType.AnsiVarChar:
						result.Size = Type.Model.Domain.DriverInfo.RowLengthIncludesVarDataTypes
										? 256
										: Type.Model.Domain.DriverInfo.VarCharLength;
						break;
				}
			}
			else
				switch (result.SqlType)
				{
					// A nonzero length is rejected for Text and maximal types. Char and VarChar
					// keep it as the column size.
					case SqlType.Text:
					case SqlType.AnsiText:
					case SqlType.VarCharMax:
					case SqlType.AnsiVarCharMax:
						throw new DatabaseModelBuilderException(
							String.Format("Use of maximal length with {0} SQL type isn't allowed.", result.SqlType));
				}
			return result;
		} // method GetBaseColumn

		/// <summary>
		/// Tests, <see cref="Entities.Entity"/>'s <see cref="PrimitiveFieldColumnSet.Column"/> could 
		/// be used for FTI (Full Text Index).
		/// </summary>
		/// <returns></returns>
		public override bool CanBeFullTextIndexed()
		{
			return true;
		} // method CanBeFullTextIndexed

		/// <summary>
		/// Creates the default internal value for an instance of the parent <see cref="Type"/> owning the instance
		/// regarding current <see cref="Field"/> definition, current <see cref="Field.SourceType"/> and the specified <paramref name="culture"/>.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="owner">Owner for <see cref="Entity"/> linked internal value.</param>
		/// <returns>Default internal value.</returns>
		internal override object CreateDefaultInternalValue(Culture culture, DataObject owner)
		{
			return String.Empty;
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
			return String.Empty;
		} // method CreateDefaultInternalValue

		/// <summary>
		/// Creates the null substitute value for the current instance
		/// regarding current <see cref="Field.SourceType">source</see>
		/// and other related members. 
		/// </summary>
		/// <returns>Null substitute.</returns>
		public override object CreateNullSubstitution()
		{
			if (Nullable)
			{
				return null;
			}
			else
			{
				return String.Empty;
			}
		} // method CreateNullSubstitution
		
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
		/// <param name="value">The value.</param>
		/// <param name="columnValues">The column values.</param>
		protected internal override void InternalValueToRecord(Session session, DataObject dataObject, Culture culture, object value, ColumnValueDictionary columnValues)
		{
			if (this.StorageValueModifier != null)
			{
				value = this.StorageValueModifier.ConvertToStorageValue(session, dataObject, this.AbsoluteName, culture, value);
			}
			// A collatable value with no culture is written to every column set, and otherwise
			// only the given culture's column is filled. Null is stored as DBNull.
			if (Collatable && culture == null)
			{
				foreach (PrimitiveFieldColumnSet columnSet in DatabaseRelationDescriptor.ColumnSets)
				{
					columnValues.Add(columnSet.Column, value == null ? DBNull.Value : value);
				}
			}
			else
			{
				columnValues.Add(DatabaseRelationDescriptor.ColumnSets[culture].Column, 
					value == null ? DBNull.Value : value);
			}
		} // method InternalValueToRecord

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
			byte nullMark = binaryReader.ReadByte();
			// Mark 255 means the value was not written inline because of load on demand.
			// EmptyMarker is returned and the modifier is skipped.
			if (nullMark == 255)
			{
				return EmptyMarker.Value;
			}
			// Mark 0 is null, and any other mark reads a length-prefixed UTF-8 string. This keeps
			// an empty string (01 00) distinct from null (00).
			object value = (nullMark == 0) ? null : binaryReader.ReadString();
			if (this.StorageValueModifier != null)
			{
				value = this.StorageValueModifier.ConvertFromStorageValue(session, dataObject, this.AbsoluteName, culture, value);
			}
			return value;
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
		/// <param name="value">The value.</param>
		/// <param name="binaryWriter">The binary writer.</param>
		protected internal override void InternalValueToStream(Session session, DataObject dataObject, Culture culture, object value, BinaryWriter binaryWriter)
		{
			// This is a reference comparison: only the EmptyMarker instance itself writes 255, and
			// it never passes through the modifier.
			if (value == (object)EmptyMarker.Value)
			{
				binaryWriter.Write((byte)255);
			}
			else
			{
				string stringValue = (string)value;
				if (this.StorageValueModifier != null)
				{
					// The modifier's result must be a string or null, or this cast throws.
					stringValue = (string)this.StorageValueModifier.ConvertToStorageValue(session, dataObject, this.AbsoluteName, culture, value);
				}
				// Strings at or above the threshold are not written, only mark 255. Example: with
				// a threshold of 100, a 100-character value takes one byte, while a 99-character
				// one is written in full.
				if ((stringValue != null) && LoadOnDemand && (stringValue.Length >= LoadOnDemandThreshold))
				{
					binaryWriter.Write((byte)255);
				}
				else
				{
					binaryWriter.Write((stringValue == null) ? (byte)0 : (byte)1);
					if (stringValue != null)
					{
						// Written with BinaryWriter's length prefix, so "abc" becomes 01 03 61 62
						// 63 including the mark.
						binaryWriter.Write(stringValue);
					}
				}
			}
		} // method InternalValueToStream

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public StringField()
		{
		} // constructor

		#endregion

		#region ISerializable, IDebugDumpable methods

		/// <exception cref="SerializationException">The class name is null or <see cref="Exception.HResult" /> is zero (0). </exception>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// These key names must match those read by the deserialization constructor.
			info.AddValue("SqlType", sqlType);
			info.AddValue("Length", length);
		} // method GetObjectData

		/// <summary>
		/// Deserialization constructor.  
		/// </summary>
		private StringField(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			sqlType = (SqlType)info.GetValue("SqlType", typeof(SqlType));
			length = info.GetInt32("Length");
		} // constructor

		/// <summary>
		/// Dumps the Field attributes.
		/// </summary>
		/// <param name="output">The output.</param>
		/// <param name="indent">The indent.</param>
		public override void DumpFieldAttributes(TextWriter output, string indent)
		{
			base.DumpFieldAttributes(output, indent);
			output.WriteLine(indent + "SqlType:      " + SqlType);
			output.WriteLine(indent + "Length:       " + Length);
		} // method DumpFieldAttributes
		#endregion
	} // class StringField
}

using System;
using System.Collections;

using DataObjects.NET.Database;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> of a struct type; the struct members are its contained fields.
	/// </summary>
	[Serializable]
	public sealed class StructField : Field, IHasContainedFieldsField, IPairToAllowed
	{
		/// <summary>
		/// Always <see langword="null"/>: a struct field is not paired.
		/// </summary>
		public Field PairTo
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the <see cref="StructFieldRelationDescriptor"/> of the field.
		/// </summary>
		public new StructFieldRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (StructFieldRelationDescriptor) dbRelationDescriptor; }
		}

		internal override IDatabaseRelationDescriptor CreateDatabaseRelationDescriptorInstance()
		{
			return new StructFieldRelationDescriptor(this);
		}

		internal override object CreateDefaultInternalValue(Culture culture, DataObject owner)
		{
			return Activator.CreateInstance(SourceType);
		}

		/// <summary>
		/// Adds the column values of the struct members (the contained fields).
		/// </summary>
		protected internal override void InternalValueToRecord(Session session, DataObject dataObject, Culture culture, object value, ColumnValueDictionary columnValues)
		{
			foreach (Field field in ContainedFields)
			{
				object fieldValue = SourceType.GetField(field.Name).GetValue(value);
				if (fieldValue == null) fieldValue = field.CreateNullSubstitution();
				field.InternalValueToRecord(session, dataObject, culture, fieldValue, columnValues);
			}
		}

		/// <summary>
		/// Builds the struct from the values of its members (the contained fields).
		/// </summary>
		protected internal override object InternalValueFromRecord(Session session, DataObject dataObject, Culture culture, IDictionary record)
		{
			object result = Activator.CreateInstance(SourceType);
			foreach (Field field in ContainedFields)
				SourceType.GetField(field.Name).SetValue(result, field.InternalValueFromRecord(session, dataObject, culture, record));
			return result;
		}
	}
}

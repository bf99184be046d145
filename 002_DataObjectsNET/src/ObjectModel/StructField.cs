using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> of a struct type; the struct members are its contained fields.
	/// </summary>
	[Serializable]
	public sealed class StructField : Field, IHasContainedFieldsField, IPairToAllowed
	{
		/// <inheritdoc/>
		public override byte FieldTypeID
		{
			get { return 3; }
		}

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

		/// <summary>
		/// Creates a struct field.
		/// </summary>
		public StructField()
		{
		}

		private StructField(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}

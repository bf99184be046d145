using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;

using DataObjects.NET.Attributes;
using DataObjects.NET.Database;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Base class of the fields stored in one column of the owner's table.
	/// </summary>
	[Serializable]
	public abstract class PrimitiveField : Field, IPairToAllowed
	{
		private bool loadOnDemand;
		private int loadOnDemandThreshold;
		private StorageValueModifier storageValueModifier;

		/// <summary>
		/// Gets a value indicating whether the value is loaded only when read.
		/// </summary>
		public bool LoadOnDemand
		{
			get { return loadOnDemand; }
		}

		/// <summary>
		/// Gets the value length from which a load-on-demand value is not stored inline.
		/// </summary>
		public int LoadOnDemandThreshold
		{
			get { return loadOnDemandThreshold; }
		}

		/// <summary>
		/// Gets the <see cref="StorageValueModifier"/> of the field, or <see langword="null"/>.
		/// </summary>
		public StorageValueModifier StorageValueModifier
		{
			get { return storageValueModifier; }
		}

		/// <summary>
		/// Always <see langword="null"/>: a primitive field is not paired.
		/// </summary>
		public Field PairTo
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the <see cref="PrimitiveFieldRelationDescriptor"/> of the field.
		/// </summary>
		public new PrimitiveFieldRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (PrimitiveFieldRelationDescriptor) dbRelationDescriptor; }
		}

		internal override IDatabaseRelationDescriptor CreateDatabaseRelationDescriptorInstance()
		{
			return new PrimitiveFieldRelationDescriptor(this);
		}

		/// <inheritdoc/>
		protected internal override void InternalValueToRecord(Session session, DataObject dataObject, Culture culture, object value, ColumnValueDictionary columnValues)
		{
			if (storageValueModifier != null)
				value = storageValueModifier.ConvertToStorageValue(session, dataObject, AbsoluteName, culture, value);
			columnValues.Add(DatabaseRelationDescriptor.ColumnSets[RootField.Translatable ? culture : null].Column,
				value == null ? DBNull.Value : value);
		}

		/// <inheritdoc/>
		protected internal override object InternalValueFromRecord(Session session, DataObject dataObject, Culture culture, IDictionary record)
		{
			object value = record[DatabaseRelationDescriptor.ViewColumnSets[RootField.Translatable ? culture : null].Column.Name];
			if (value == DBNull.Value)
				value = null;
			if (storageValueModifier != null)
				return storageValueModifier.ConvertFromStorageValue(session, dataObject, AbsoluteName, culture, value);
			return DataObjects.NET.Internals.Utils.ConvertValueToType(value, SourceType);
		}

		/// <inheritdoc/>
		protected internal override void BuildAttributes()
		{
			base.BuildAttributes();
			LoadOnDemandAttribute loadOnDemandAttribute = (LoadOnDemandAttribute) GetAttribute(typeof(LoadOnDemandAttribute));
			if (loadOnDemandAttribute != null) loadOnDemand = true;
			TypeModifierAttribute typeModifierAttribute = (TypeModifierAttribute) GetAttribute(typeof(TypeModifierAttribute));
			if (typeModifierAttribute != null)
				storageValueModifier = (StorageValueModifier) typeModifierAttribute.CreateAssociatedObject();
		}

		/// <inheritdoc/>
		protected internal override void CopyFromAncestorField()
		{
			base.CopyFromAncestorField();
			PrimitiveField ancestor = (PrimitiveField) AncestorField;
			loadOnDemand = ancestor.loadOnDemand;
			loadOnDemandThreshold = ancestor.loadOnDemandThreshold;
			storageValueModifier = ancestor.storageValueModifier;
		}

		/// <inheritdoc/>
		public override void DumpFieldAttributes(TextWriter output, string indent)
		{
			base.DumpFieldAttributes(output, indent);
			output.WriteLine(indent + "LoadOnDemand: " + LoadOnDemand);
		}

		/// <exclude/>
		protected PrimitiveField()
		{
		}

		/// <exclude/>
		protected PrimitiveField(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}

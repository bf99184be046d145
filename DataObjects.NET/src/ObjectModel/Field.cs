using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

using DataObjects.NET.Attributes;
using DataObjects.NET.Database;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Base class of the persistent fields of a <see cref="Type"/>.
	/// </summary>
	[Serializable]
	public abstract class Field : DatabaseRelatedNode
	{
		private Type type;
		private Field containerField;
		private Field ancestorField;
		private ContainedFieldCollection containedFields;
		private List<string> aliases = new List<string>();
		private bool translatable;
		private bool collatable;
		private bool nullable;
		private System.Type externalType;
		private System.Type sourceType;
		/// <summary>
		/// The attributes of the property (or struct member) the field is built from.
		/// </summary>
		internal Attribute[] attributes = new Attribute[0];
		private FieldAccessValidatorCollection accessValidators;
		private ArrayList validators = new ArrayList();

		#region Public properties

		/// <summary>
		/// Gets the hardcoded type id of the field kind (0 where none is given).
		/// </summary>
		public virtual byte FieldTypeID
		{
			get { return 0; }
		}

		/// <summary>
		/// Gets or sets the <see cref="Type"/> this field belongs to.
		/// </summary>
		public Type Type
		{
			get { return type; }
			set
			{
				if (IsLocked) throw new InstanceIsLockedException("Instance is locked.");
				type = value;
			}
		}

		/// <summary>
		/// Gets the field that contains this one, or <see langword="null"/> for a root field.
		/// </summary>
		public Field ContainerField
		{
			get { return containerField; }
		}

		/// <summary>
		/// Gets the field of the base type this field is inherited from.
		/// </summary>
		public Field AncestorField
		{
			get { return ancestorField; }
		}

		/// <summary>
		/// Gets the field in the type that declares it.
		/// </summary>
		public Field DeclaredField
		{
			get { return ancestorField == null ? this : ancestorField.DeclaredField; }
		}

		/// <summary>
		/// Gets the topmost container field (this field for a root field).
		/// </summary>
		public Field RootField
		{
			get { return containerField == null ? this : containerField.RootField; }
		}

		/// <summary>
		/// Gets a value indicating whether the field is not contained in another field.
		/// </summary>
		public bool IsRootField
		{
			get { return containerField == null; }
		}

		/// <summary>
		/// Gets a value indicating whether the field has its own columns (it is not inherited).
		/// </summary>
		public bool IsIndependentField
		{
			get { return ancestorField == null; }
		}

		/// <summary>
		/// Gets the dotted name of the field from its root field.
		/// </summary>
		public string AbsoluteName
		{
			get { return containerField == null ? Name : containerField.AbsoluteName + "." + Name; }
		}

		/// <inheritdoc/>
		public override string AbsoluteDbName
		{
			get { return containerField == null ? DbName : containerField.AbsoluteDbName + "." + DbName; }
		}

		/// <summary>
		/// Gets the aliases of the field.
		/// </summary>
		public IEnumerable<string> Aliases
		{
			get { return aliases; }
		}

		/// <summary>
		/// Gets the contained fields.
		/// </summary>
		public ContainedFieldCollection ContainedFields
		{
			get { return containedFields; }
		}

		/// <summary>
		/// Gets a value indicating whether the field has a value per culture.
		/// </summary>
		public bool Translatable
		{
			get { return translatable; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field has a column per culture collation.
		/// </summary>
		public bool Collatable
		{
			get { return collatable; }
			set
			{
				if (IsLocked) throw new InstanceIsLockedException("Instance is locked.");
				collatable = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field accepts <see langword="null"/>.
		/// </summary>
		public bool Nullable
		{
			get { return nullable; }
			set
			{
				if (IsLocked) throw new InstanceIsLockedException("Instance is locked.");
				nullable = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the property the field is built from
		/// (e.g. <see cref="Nullable{T}"/> of <see cref="SourceType"/>).
		/// </summary>
		public System.Type ExternalType
		{
			get { return externalType; }
			set
			{
				if (IsLocked) throw new InstanceIsLockedException("Instance is locked.");
				externalType = value;
				System.Type underlying = value == null ? null : System.Nullable.GetUnderlyingType(value);
				sourceType = underlying != null ? underlying : value;
			}
		}

		/// <summary>
		/// Gets the value type of the field (<see cref="ExternalType"/> without <see cref="Nullable{T}"/>).
		/// </summary>
		public System.Type SourceType
		{
			get { return sourceType; }
		}

		/// <summary>
		/// Gets the type of the property in the offline layer.
		/// </summary>
		public System.Type OfflineExternalType
		{
			get { return externalType; }
		}

		/// <summary>
		/// Gets the access validators of the field.
		/// </summary>
		public FieldAccessValidatorCollection AccessValidators
		{
			get { return accessValidators; }
		}

		/// <summary>
		/// Gets the value validators and correctors of the field, in their order.
		/// </summary>
		public IList Validators
		{
			get { return validators; }
		}

		/// <summary>
		/// Gets the <see cref="FieldRelationDescriptor"/> of the field.
		/// </summary>
		public new FieldRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (FieldRelationDescriptor) dbRelationDescriptor; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Sets the type from the collection that holds the field; contained fields follow.
		/// </summary>
		public void SetTypeFromContainer(Type type)
		{
			this.type = type;
			foreach (Field f in containedFields) f.SetTypeFromContainer(type);
		}

		/// <summary>
		/// Adds a contained field and makes this field its container.
		/// </summary>
		internal void AddContainedField(Field field)
		{
			field.containerField = this;
			containedFields.Add(field);
		}

		/// <summary>
		/// Gets the attribute of the specified type the field is built with, or <see langword="null"/>.
		/// </summary>
		public Attribute GetAttribute(System.Type attributeType)
		{
			foreach (Attribute a in attributes)
				if (attributeType.IsInstanceOfType(a)) return a;
			return null;
		}

		/// <summary>
		/// Gets the types external code can use to work with the field.
		/// </summary>
		public virtual System.Type[] GetAssociatedTypes()
		{
			return System.Type.EmptyTypes;
		}

		/// <summary>
		/// Gets the attribute types the field reads.
		/// </summary>
		public virtual System.Type[] GetAllowedAttributeTypes()
		{
			return System.Type.EmptyTypes;
		}

		/// <summary>
		/// Gets the column that defines the storage of the field, or <see langword="null"/>.
		/// </summary>
		public virtual Column GetBaseColumn()
		{
			return null;
		}

		/// <summary>
		/// Tests whether the field columns can be indexed.
		/// </summary>
		public virtual bool CanBeIndexed()
		{
			return true;
		}

		/// <summary>
		/// Tests whether the field columns can be full-text indexed.
		/// </summary>
		public virtual bool CanBeFullTextIndexed()
		{
			return false;
		}

		/// <summary>
		/// Creates the null substitute value of the field.
		/// </summary>
		public virtual object CreateNullSubstitution()
		{
			return null;
		}

		/// <summary>
		/// Checks whether the access validator can be attached to the field.
		/// </summary>
		public virtual void CheckAccessValidatorApplicability(IPropertyAccessValidator accessValidator)
		{
		}

		/// <summary>
		/// Writes the field settings to the output.
		/// </summary>
		public virtual void DumpFieldAttributes(TextWriter output, string indent)
		{
			output.WriteLine(indent + "Translatable: " + Translatable);
			output.WriteLine(indent + "Collatable:   " + Collatable);
			output.WriteLine(indent + "Nullable:     " + Nullable);
		}

		/// <inheritdoc/>
		public override void DumpMembers(TextWriter output, string indent)
		{
			DumpFieldAttributes(output, indent);
			foreach (Field f in containedFields) f.Dump(output, indent);
		}

		/// <inheritdoc/>
		public override void Lock(bool recursive)
		{
			base.Lock(recursive);
			containedFields.Lock(recursive);
			accessValidators.Lock(recursive);
		}

		#endregion

		#region Internal value methods

		internal virtual object CreateDefaultInternalValue(Culture culture, DataObject owner)
		{
			return null;
		}

		internal virtual object CreateDefaultInternalValue(Culture culture, DataObjects.NET.Offline.DataObject owner)
		{
			return null;
		}

		/// <summary>
		/// Reads the value of the field from the stream.
		/// </summary>
		protected internal virtual object InternalValueFromStream(Session session, DataObject dataObject, Culture culture, BinaryReader binaryReader)
		{
			throw new NotSupportedException(String.Format("Field \"{0}\" is not stored in a stream.", AbsoluteName));
		}

		/// <summary>
		/// Writes the value of the field to the stream.
		/// </summary>
		protected internal virtual void InternalValueToStream(Session session, DataObject dataObject, Culture culture, object value, BinaryWriter binaryWriter)
		{
			throw new NotSupportedException(String.Format("Field \"{0}\" is not stored in a stream.", AbsoluteName));
		}

		/// <summary>
		/// Adds the column values of the field to the record.
		/// </summary>
		protected internal virtual void InternalValueToRecord(Session session, DataObject dataObject, Culture culture, object value, ColumnValueDictionary columnValues)
		{
			throw new NotSupportedException(String.Format("Field \"{0}\" is not stored in a record.", AbsoluteName));
		}

		/// <summary>
		/// Reads the value of the field from the record of a fetched instance (column values by view column name).
		/// </summary>
		protected internal virtual object InternalValueFromRecord(Session session, DataObject dataObject, Culture culture, IDictionary record)
		{
			throw new NotSupportedException(String.Format("Field \"{0}\" is not stored in a record.", AbsoluteName));
		}

		#endregion

		#region Building

		/// <summary>
		/// Reads the field attributes: aliases, <see cref="TranslatableAttribute"/>,
		/// <see cref="NullableAttribute"/>, validators and access validators.
		/// </summary>
		protected internal virtual void BuildAttributes()
		{
			foreach (Attribute a in attributes)
			{
				AliasAttribute alias = a as AliasAttribute;
				if (alias != null) aliases.Add(alias.Alias);
				ValidatorAttribute validator = a as ValidatorAttribute;
				if (validator != null)
				{
					object v = validator.CreateAssociatedObject();
					IPropertyValueValidator pv = v as IPropertyValueValidator;
					if (pv != null) pv.AttachToField(this);
					validators.Add(v);
				}
				AccessValidatorAttribute accessValidator = a as AccessValidatorAttribute;
				if (accessValidator != null)
				{
					object v = accessValidator.CreateAssociatedObject();
					DataObjects.NET.Helpers.DisableValidator dv = v as DataObjects.NET.Helpers.DisableValidator;
					if (dv != null) dv.Init(accessValidator.AccessType, accessValidator.AccessCheckPoints);
					accessValidators.Add((IPropertyAccessValidator) v);
				}
			}
			TranslatableAttribute translatableAttribute = (TranslatableAttribute) GetAttribute(typeof(TranslatableAttribute));
			if (translatableAttribute != null) translatable = true;
			NullableAttribute nullableAttribute = (NullableAttribute) GetAttribute(typeof(NullableAttribute));
			if (nullableAttribute != null) Nullable = true;
		}

		/// <summary>
		/// Copies the field settings from <see cref="AncestorField"/>; contained fields are
		/// created as descendants of the ancestor's contained fields.
		/// </summary>
		protected internal virtual void CopyFromAncestorField()
		{
			Field ancestor = AncestorField;
			dbName = ancestor.dbName;
			attributes = ancestor.attributes;
			aliases = new List<string>(ancestor.aliases);
			translatable = ancestor.translatable;
			collatable = ancestor.collatable;
			nullable = ancestor.nullable;
			externalType = ancestor.externalType;
			sourceType = ancestor.sourceType;
			validators = new ArrayList(ancestor.validators);
			accessValidators = ancestor.accessValidators.CloneForDescendantField(this);
			foreach (Field f in ancestor.containedFields)
				AddContainedField(f.CreateDescendantField(type));
		}

		/// <summary>
		/// Creates the field of a descendant type that inherits this one.
		/// </summary>
		internal Field CreateDescendantField(Type descendantType)
		{
			Field result = (Field) Activator.CreateInstance(GetType(), true);
			result.Name = Name;
			result.type = descendantType;
			result.ancestorField = this;
			result.CopyFromAncestorField();
			return result;
		}

		/// <summary>
		/// Changes the field to fit the limits of the database driver.
		/// </summary>
		protected internal virtual void EnforceDatabaseDriverLimits()
		{
		}

		#endregion

		#region Constructors

		/// <exclude/>
		protected Field()
		{
			containedFields = new ContainedFieldCollection(this);
			accessValidators = new FieldAccessValidatorCollection(this);
		}

		/// <exclude/>
		protected Field(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion
	}
}

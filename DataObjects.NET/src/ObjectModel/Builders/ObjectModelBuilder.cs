using System;
using System.Collections;
using System.Reflection;

using DataObjects.NET.Attributes;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel.Builders
{
	/// <summary>
	/// Builds the locked object <see cref="Model"/> of a <see cref="Domain"/> from its registered
	/// persistent types.
	/// </summary>
	/// <remarks>
	/// A persistent property is an instance property declared in a <see cref="DataObject"/>
	/// descendant and marked by <see cref="PersistentAttribute"/> (an override of a base property
	/// is not a new field). Every public instance field of a struct is a contained field.
	/// </remarks>
	public sealed class ObjectModelBuilder
	{
		private Domain domain;
		private Model model;

		/// <summary>
		/// Builds the model: <see cref="DataObject"/>'s type with the system fields, the registered
		/// types and their persistent ancestors (each base type before its descendants), their
		/// inherited and declared fields; then assigns the type ids (1, 2, ... in that order) and
		/// locks the model.
		/// </summary>
		public Model Build()
		{
			model = new Model(domain);
			ArrayList sourceTypes = new ArrayList();
			// Ancestors come first, so DataObject does; no registered types leave the model empty.
			foreach (System.Type t in domain.RegisteredTypes) AddSourceType(sourceTypes, t);

			foreach (System.Type sourceType in sourceTypes)
			{
				Type type = new Type(model, sourceType);
				type.BuildAttributes();
				if (sourceType != typeof(DataObject))
					type.BaseType = model.Types[sourceType.BaseType];
				model.Types.Add(type);
			}

			int id = 0;
			foreach (Type type in model.Types)
			{
				if (type.BaseType == null)
					AddSystemFields(type);
				else
					foreach (Field f in type.BaseType.Fields)
						type.Fields.Add(f.CreateDescendantField(type));
				AddDeclaredFields(type);
				type.ID = ++id;
			}

			model.Lock(true);
			return model;
		}

		private static void AddSourceType(ArrayList sourceTypes, System.Type sourceType)
		{
			if (sourceTypes.Contains(sourceType)) return;
			if (sourceType != typeof(DataObject))
				AddSourceType(sourceTypes, sourceType.BaseType);
			sourceTypes.Add(sourceType);
		}

		/// <summary>
		/// Adds the system fields of <see cref="DataObject"/>: Key (ID, TypeID), VersionID,
		/// Permissions and FastLoadData.
		/// </summary>
		private void AddSystemFields(Type type)
		{
			KeyField key = new KeyField();
			key.Name = "Key";
			key.ExternalType = typeof(Key);
			type.Fields.Add(key);
			Int32Field versionID = new Int32Field();
			versionID.Name = "VersionID";
			versionID.ExternalType = typeof(int);
			type.Fields.Add(versionID);
			foreach (string name in new string[] {"Permissions", "FastLoadData"})
			{
				BinaryField binary = new BinaryField();
				binary.Name = name;
				binary.ExternalType = typeof(byte[]);
				binary.Nullable = true;
				type.Fields.Add(binary);
			}
		}

		private void AddDeclaredFields(Type type)
		{
			PropertyInfo[] properties = type.SourceType.GetProperties(
				BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (PropertyInfo property in properties)
			{
				if (!Attribute.IsDefined(property, typeof(PersistentAttribute), true))
					continue;
				MethodInfo accessor = property.GetGetMethod(true);
				if (accessor == null) accessor = property.GetSetMethod(true);
				if (accessor.GetBaseDefinition().DeclaringType != type.SourceType)
					continue;
				Field field = CreateField(property.Name, property.PropertyType, Attribute.GetCustomAttributes(property, true), type);
				type.Fields.Add(field);
				AddContainedFields(field);
				BuildAttributes(field);
			}
		}

		/// <summary>
		/// Creates the field of the kind that the member type needs.
		/// </summary>
		private Field CreateField(string name, System.Type externalType, Attribute[] attributes, Type owner)
		{
			System.Type sourceType = System.Nullable.GetUnderlyingType(externalType);
			if (sourceType == null) sourceType = externalType;
			Field field;
			if (sourceType == typeof(string))
				field = new StringField();
			else if (sourceType == typeof(short) || sourceType == typeof(ushort))
				field = new ShortField();
			else if (sourceType == typeof(float))
				field = new SingleField();
			else if (sourceType == typeof(int))
				field = new Int32Field();
			else if (sourceType == typeof(long))
				field = new Int64Field();
			else if (sourceType == typeof(byte[]))
				field = new BinaryField();
			else if (typeof(DataObject).IsAssignableFrom(sourceType))
			{
				ReferenceField reference = new ReferenceField();
				reference.ReferedObjectModelType = model.Types[sourceType];
				field = reference;
			}
			else if (sourceType.IsValueType && !sourceType.IsPrimitive && !sourceType.IsEnum)
				field = new StructField();
			else if (typeof(IEnumerable).IsAssignableFrom(sourceType))
			{
				System.Type itemType = null;
				foreach (Attribute a in attributes)
					if (a is PropertyTypeAttribute) itemType = ((PropertyTypeAttribute) a).Type;
				if (typeof(DataObject).IsAssignableFrom(itemType))
				{
					DataObjectCollectionField collection = new DataObjectCollectionField();
					collection.ItemType = itemType;
					collection.ItemObjectModelType = model.Types[itemType];
					field = collection;
				}
				else
				{
					ValueTypeCollectionField collection = new ValueTypeCollectionField();
					collection.ItemType = itemType;
					field = collection;
				}
			}
			else
				throw new ObjectModelBuilderException(String.Format(
					"Property \"{0}.{1}\" has a type that can't be persistent: {2}.", owner.Name, name, externalType.FullName));
			field.Name = name;
			field.ExternalType = externalType;
			field.attributes = attributes;
			return field;
		}

		/// <summary>
		/// Adds the contained fields of a struct field (the struct's public instance fields) and of
		/// a value collection field (the item struct's fields, or "Value" for other item types).
		/// The field must be in its type already.
		/// </summary>
		private void AddContainedFields(Field field)
		{
			System.Type structType = null;
			if (field is StructField)
				structType = field.SourceType;
			else if (field is ValueTypeCollectionField)
			{
				System.Type itemType = ((ValueTypeCollectionField) field).ItemType;
				if (itemType.IsValueType && !itemType.IsPrimitive && !itemType.IsEnum && System.Nullable.GetUnderlyingType(itemType) == null)
					structType = itemType;
				else
				{
					Field value = CreateField("Value", itemType, new Attribute[0], field.Type);
					field.AddContainedField(value);
					AddContainedFields(value);
				}
			}
			if (structType == null) return;
			foreach (FieldInfo member in structType.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Field contained = CreateField(member.Name, member.FieldType, Attribute.GetCustomAttributes(member, true), field.Type);
				field.AddContainedField(contained);
				AddContainedFields(contained);
			}
		}

		private static void BuildAttributes(Field field)
		{
			field.BuildAttributes();
			foreach (Field contained in field.ContainedFields) BuildAttributes(contained);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectModelBuilder"/> class.
		/// </summary>
		/// <param name="domain"><see cref="Domain"/> to build the object model for.</param>
		public ObjectModelBuilder(Domain domain)
		{
			this.domain = domain;
		}
	}
}

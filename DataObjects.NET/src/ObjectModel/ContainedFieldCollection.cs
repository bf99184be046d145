using System;
using System.Runtime.Serialization;

using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// The collection of <see cref="Field"/> instances that belongs to specified field.
	/// </summary>
	[Serializable]
	public sealed class ContainedFieldCollection: MarshalByRefLockableCollectionBase, IObjectModelDeserializationCallback
	{
		/// <summary>
		/// With this many fields or fewer, no lookup tables are built and names are found by linear
		/// scan; 9 or more fields get hash tables on Lock.
		/// </summary>
		private const int hashLookupThreshold = 8;
		/// <summary>
		/// Owning field. Insert, remove and set require it to implement IHasContainedFieldsField,
		/// and its type becomes the type of every added field.
		/// </summary>
		private Field field;
		/// <summary>
		/// Built only by Lock or by deserialization of a locked collection. It is not written by
		/// GetObjectData. Keys are names, aliases and dotted paths to nested fields.
		/// </summary>
		private System.Collections.Hashtable objectByName;
		/// <summary>
		/// Holds only top-level names and aliases mapped to their position; nested paths are never
		/// added here.
		/// </summary>
		private System.Collections.Hashtable indexByName;

		/// <summary>
		/// Gets belongs to field for this collection.
		/// </summary>
		public Field Field
		{
			get { return field; }
		}

		/// <summary>
		/// Gets or sets the <see cref="Field"/> instance at the specified index.
		/// </summary>
		public Field this[int index]
		{
			get { return (Field) InnerList[index]; }
			set { List[index] = value; }
		}
		/// <summary>
		/// Gets the <see cref="Field"/> instance with the specified name.
		/// </summary>
		public Field this[string name]
		{
			get 
			{ 
				// Once lookups exist, the answer comes only from objectByName, which already holds
				// dotted paths; an unknown name gives null with no fallback scan.
				if (objectByName != null) return (Field) objectByName[name];
				// Before locking, "a.b" is split at the first dot: "a" is matched here by name or
				// alias, and "b" is resolved in a's contained fields, recursively.
				int dotIndex = name.IndexOf('.');
				if (dotIndex >= 0) 
				{
					Field f = this[name.Substring(0, dotIndex)];
					return f != null ? f.ContainedFields[name.Substring(dotIndex + 1)] : null;
				}
				int count = Count;
				// Linear scan in list order; the first field whose name or any alias matches wins.
				for (int i=0; i<count; i++)
				{
					Field f=(Field) InnerList[i];
					if (f.Name==name) return f;
					foreach(string alias in f.Aliases)
						if (alias == name) return f;
				}
				return null;
			}
		}

		public override void Lock(bool recursive)
		{
			// Lookups are built after the base lock so contents no longer change under them; a
			// name or alias conflict surfaces here as ObjectModelBuilderException.
			base.Lock (recursive);
			BuildLookups();
		}

		private void BuildLookups()
		{
			int count = Count;
			if (count > hashLookupThreshold) 
			{
				objectByName = new System.Collections.Hashtable(count);
				indexByName = new System.Collections.Hashtable(count);
				for (int i=0; i<count; i++) AddFieldToLookups("", this[i], i);
			}
		}

		/// <summary>
		/// index is the position for top-level fields and -1 for nested ones, which go only into
		/// objectByName under pfx. Each parent name and each parent alias gets its own copy of the
		/// nested paths: field Address with alias Addr and contained City yields Address, Addr,
		/// Address.City and Addr.City.
		/// </summary>
		private void AddFieldToLookups(string pfx, Field f, int index)
		{
			int containedFieldCount = f.ContainedFields.Count;
			string key = pfx + f.Name;
			// Any repeated key in either table, whether from a name or an alias, raises
			// ObjectModelBuilderException.
			if (index >= 0) 
			{
				if(indexByName[key] != null) 
				{
					throw new ObjectModelBuilderException(String.Format(
						"Name or alias \"{0}\" for field \"{1}.{2}\" conflicts with another name or alias.", key, f.Type.Name, f.AbsoluteName));
				}
				indexByName[key] = index;
				foreach (string alias in f.Aliases)
				{
					key = pfx + alias;
					if(indexByName[key] != null)
					{
						throw new ObjectModelBuilderException(String.Format(
							"Name or alias \"{0}\" for field \"{1}.{2}\" conflicts with another name or alias.", key, f.Type.Name, f.AbsoluteName));
					}
					indexByName[key] = index;
				}
			}
			key = pfx + f.Name;
			if(objectByName[key] != null)
			{
				throw new ObjectModelBuilderException(String.Format(
					"Name or alias \"{0}\" for field \"{1}.{2}\" conflicts with another name or alias.", key, f.Type.Name, f.AbsoluteName));
			}
			objectByName[key] = f;
			// Nested fields are registered under the parent's real name.
			for (int i=0; i<containedFieldCount; i++)
				AddFieldToLookups(key + ".", f.ContainedFields[i], -1);
			foreach (string alias in f.Aliases)
			{
				key = pfx + alias;
				if(objectByName[key] != null) 
				{
					throw new ObjectModelBuilderException(String.Format(
						"Name or alias \"{0}\" for field \"{1}.{2}\" conflicts with another name or alias.", key, f.Type.Name, f.AbsoluteName));
				}
				objectByName[key] = f;
				// And again under each alias of the parent.
				for (int i=0; i<containedFieldCount; i++)
					AddFieldToLookups(key + ".", f.ContainedFields[i], -1);
			}
		}

		/// <summary>
		/// Find field by absolute name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Field FindByAbsoluteName(string name)
		{
			// Descends one dot-separated segment at a time through ContainedFields, so it behaves
			// the same whether or not lookups are built.
			int dotIndex = name.IndexOf('.');
			if (dotIndex < 0) return this[name];
			Field f = this[name.Substring(0, dotIndex)];
			return f != null ? f.ContainedFields.FindByAbsoluteName(name.Substring(dotIndex + 1)) : null;
		}

		/// <summary>
		/// Adds a <see cref="Field"/> to the end of the <see cref="ContainedFieldCollection"/>.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> to be added to the end of the <see cref="ContainedFieldCollection"/>.</param>
		/// <returns>The index at which the <paramref name="field"/> has been added.</returns>
		public int Add(Field field)
		{
			return List.Add(field);
		}
		/// <summary>
		/// Determines whether the <see cref="ContainedFieldCollection"/> contains a specific value.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> to locate in the <see cref="ContainedFieldCollection"/>.</param>
		/// <seealso cref="ContainedFieldCollection.IndexOf"/>
		public bool Contains(Field field)
		{
			// With lookups, membership is decided by name alone, so a different Field instance
			// with the same name counts as contained.
			if (indexByName != null)
				return indexByName[field.Name] != null;
			else
				return List.Contains(field);
		}
		/// <summary>
		/// Copies the collection to a <see langword="Field"/> array, starting at a particular <see langword="Array"/> index. 
		/// </summary>
		/// <param name="fields"><see cref="Field"/> array to copy into.</param>
		/// <param name="offset">Array index at which to start copying. </param>
		/// <seealso cref="ContainedFieldCollection.Add"/>
		public void CopyTo(Field[] fields, int offset)
		{
			List.CopyTo(fields, offset);
		}
		/// <summary>
		/// Searches for the specified <see cref="Field"/> and returns the its index.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> to locate in the <see cref="ContainedFieldCollection"/>.</param>
		/// <seealso cref="ContainedFieldCollection.Contains"/>
		public int IndexOf(Field field)
		{
			if (indexByName != null)
			{
				// Only top-level names are keys here, so a nested field's name gives -1.
				object r = indexByName[field.Name];
				return r == null ? -1 : (int) r;
			}
			else
				return List.IndexOf(field);
		}
		/// <summary>
		/// Inserts a field into the collection at the specified index. 
		/// </summary>
		/// <param name="offset">The zero-based index at which field should be inserted.</param>
		/// <param name="field">The <see cref="Field"/> to insert into the collection.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="offset"/> is less than zero or greater than <see cref="MarshalByRefLockableCollectionBase.Count"/>.</exception>
		public void Insert(int offset, Field field)
		{
			List.Insert(offset, field);
		}
		/// <summary>
		/// Removes the specified <see cref="Field"/> from the <see cref="ContainedFieldCollection"/>.
		/// </summary>
		/// <param name="field"> The <see cref="Field"/> to remove from the <see cref="ContainedFieldCollection"/>.</param>
		/// <seealso cref="ContainedFieldCollection.Contains"/>
		/// <seealso cref="ContainedFieldCollection.RemoveAt"/>
		public void Remove(Field field)
		{
			List.Remove(field);
		}

		/// <exclude/>
		protected override void OnClear()
		{
			// Cleared fields lose the container type they were given on insert.
			foreach (Field f in InnerList) f.SetTypeFromContainer(null);
		}
		/// <exclude/>
		protected override void OnInsert(int index, object value)
		{
			// Only an owner implementing IHasContainedFieldsField may hold contained fields.
			if(!(field is IHasContainedFieldsField))
				throw new System.InvalidOperationException(String.Format("Field \"{0}\" can't have contained fields.", field.AbsoluteName));
			Field f = (Field) value;
			// The new field's name is matched against existing names and aliases, including dotted
			// paths once lookups exist.
			if (this[f.Name] != null) 
				throw new System.InvalidOperationException(String.Format("Field with name \"{0}\" is already exists.", f.Name));
			// The field takes the owner field's type; driver limits are enforced only after that
			// type is set.
			f.Type = null;
			f.SetTypeFromContainer(field.Type);
			f.EnforceDatabaseDriverLimits();
		}
		/// <exclude/>
		protected override void OnRemove(int index, object value)
		{
			if(!(field is IHasContainedFieldsField))
				throw new System.InvalidOperationException(String.Format("Field \"{0}\" can't have contained fields.", field.AbsoluteName));
			Field f = (Field) value;
			f.SetTypeFromContainer(null);
		}
		/// <exclude/>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			if(!(field is IHasContainedFieldsField))
				throw new System.InvalidOperationException(String.Format("Field \"{0}\" can't have contained fields.", field.AbsoluteName));

			Field newField = (Field) newValue;
			Field oldField = (Field) oldValue;
			// Replacing a field with one of the same name is allowed; a different name must not
			// already be taken.
			if (this[newField.Name] != null && oldField.Name != newField.Name)
				throw new System.InvalidOperationException(String.Format("Field with name \"{0}\" is already exists.", newField.Name));
			// The old field is detached before the new one is attached.
			oldField.SetTypeFromContainer(null);
			newField.Type = null;
			newField.SetTypeFromContainer(field.Type);
			newField.EnforceDatabaseDriverLimits();
		}
		/// <exclude/>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is Field))
				throw new ArgumentException("The specified value is not a Field instance.");
		}

		#region IObjectModelDeserializationCallback members

		/// <summary>
		/// Used to recover non-serializable data and perform other consistency checks 
		/// after deserialized type is rebuilded.
		/// </summary>
		public void OnObjectModelDeserialization()
		{
			// Lookup tables are not serialized, so a locked collection rebuilds them here before
			// its fields run their own callbacks.
			if (IsLocked) BuildLookups();
			foreach (Field f in InnerList) f.OnObjectModelDeserialization();
		}
		
		#endregion

		#region Constructors

		public ContainedFieldCollection(Field field)
		{
			this.field = field;
		}

		#endregion
		#region Serialization support

		/// <exclude/>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The owner is stored under the key "Field", which the private constructor reads back.
			info.AddValue("Field", field, typeof(Field));
		}
		private ContainedFieldCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			field = (Field) info.GetValue("Field", typeof(Field));
		}

		#endregion
	}
}

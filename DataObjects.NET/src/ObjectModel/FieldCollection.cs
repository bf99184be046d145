using System;
using System.Collections;
using System.Runtime.Serialization;

using DataObjects.NET.Exceptions;
using DataObjects.NET.ObjectModel;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// The collection of <see cref="Field"/> instances of specified <see cref="Type"/>.
	/// </summary>
	[Serializable]
	public sealed class FieldCollection: MarshalByRefLockableCollectionBase, IObjectModelDeserializationCallback
	{
		/// <summary>
		/// With this many fields or fewer, no lookup tables are built and names are found by linear
		/// scan; 9 or more fields get hash tables on Lock.
		/// </summary>
		private const int hashLookupThreshold = 8;
		/// <summary>
		/// Every inserted or set field is given this type as its container.
		/// </summary>
		private Type type;
		/// <summary>
		/// Built only by Lock or by deserialization of a locked collection. It is not written by
		/// GetObjectData. Keys are names, aliases and dotted paths to nested fields.
		/// </summary>
		private System.Collections.Hashtable objectByName;
		/// <summary>
		/// Holds only top-level names and aliases mapped to their position.
		/// </summary>
		private System.Collections.Hashtable indexByName;

		/// <summary>
		/// Gets a object <see cref="Type"/> these collection belongs to.
		/// </summary>
		public Type Type
		{
			get { return type; }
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
				// Once lookups exist, only objectByName answers, dotted paths included; an unknown
				// name gives null.
				if (objectByName != null) return (Field) objectByName[name];
				// Before locking, "a.b" is split at the first dot: "a" is matched here by name or
				// alias, and "b" in a's contained fields.
				int dotIndex = name.IndexOf('.');
				if (dotIndex >= 0) 
				{
					Field f = this[name.Substring(0, dotIndex)];
					return f != null ? f.ContainedFields[name.Substring(dotIndex + 1)] : null;
				}
				int count = Count;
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
			base.Lock (recursive);
			// Lookups are built after the base lock; a name or alias conflict surfaces here as
			// ObjectModelBuilderException.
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
		/// index is the position for top-level fields and -1 for nested ones, which are keyed only
		/// in objectByName. Children are registered under the parent's name and under each alias:
		/// Address with alias Addr and child City yields Address.City and Addr.City.
		/// </summary>
		private void AddFieldToLookups(string pfx, Field f, int index)
		{
			int containedFieldCount = f.ContainedFields.Count;
			string key = pfx + f.Name;
			if (index >= 0) 
			{
				// Any repeated key, whether from a name or an alias, raises
				// ObjectModelBuilderException.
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
				for (int i=0; i<containedFieldCount; i++)
					AddFieldToLookups(key + ".", f.ContainedFields[i], -1);
			}
		}

		/// <summary>
		/// Adds a <see cref="Field"/> to the end of the <see cref="FieldCollection"/>.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> to be added to the end of the <see cref="FieldCollection"/>.</param>
		/// <returns>The index at which the <paramref name="field"/> has been added.</returns>
		public int Add(Field field)
		{
			return List.Add(field);
		}
		/// <summary>
		/// Determines whether the <see cref="FieldCollection"/> contains a specific value.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> to locate in the <see cref="FieldCollection"/>.</param>
		/// <seealso cref="FieldCollection.IndexOf"/>
		public bool Contains(Field field)
		{
			// With lookups, membership is decided by name alone, not by instance.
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
		/// <seealso cref="FieldCollection.Add"/>
		public void CopyTo(Field[] fields, int offset)
		{
			List.CopyTo(fields, offset);
		}
		/// <summary>
		/// Searches for the specified <see cref="Field"/> and returns the its index.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> to locate in the <see cref="FieldCollection"/>.</param>
		/// <seealso cref="FieldCollection.Contains"/>
		public int IndexOf(Field field)
		{
			if (indexByName != null)
			{
				// Nested fields are never keys here, so they give -1.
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
		/// Removes the specified <see cref="Field"/> from the <see cref="FieldCollection"/>.
		/// </summary>
		/// <param name="field"> The <see cref="Field"/> to remove from the <see cref="FieldCollection"/>.</param>
		/// <seealso cref="FieldCollection.Contains"/>
		/// <seealso cref="FieldCollection.RemoveAt"/>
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
			Field f = (Field) value;
			// The new field's name is matched against existing names and aliases.
			if (this[f.Name] != null) 
				throw new System.InvalidOperationException(String.Format("Field with name \"{0}\" is already exists.", f.Name));
			// The field takes this collection's type; driver limits are enforced only after that
			// type is set.
			f.Type = null;
			f.SetTypeFromContainer(type);
			f.EnforceDatabaseDriverLimits();
		}
		/// <exclude/>
		protected override void OnRemove(int index, object value)
		{
			Field f = (Field) value;
			f.SetTypeFromContainer(null);
		}
		/// <exclude/>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			Field newField = (Field) newValue;
			Field oldField = (Field) oldValue;
			// Keeping the same name on replacement is allowed; a different name must be free.
			if (this[newField.Name] != null && oldField.Name != newField.Name)
				throw new System.InvalidOperationException(String.Format("Field with name \"{0}\" is already exists.", newField.Name));
			// The old field is detached before the new one is attached.
			oldField.SetTypeFromContainer(null);
			newField.Type = null;
			newField.SetTypeFromContainer(type);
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

		public FieldCollection(Type type)
		{
			this.type = type;
		}

		#endregion
		#region Serialization support

		/// <exclude/>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The type is stored under "Type", which the private constructor reads back.
			info.AddValue("Type", type);
		}
		private FieldCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			type = (Type) info.GetValue("Type", typeof(Type));
		}

		#endregion
	}
}

using System;
using System.Collections;

using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// The collection of <see cref="Type"/> instances, found by <see cref="System.Type"/> or by name.
	/// </summary>
	[Serializable]
	public sealed class TypeCollection : MarshalByRefLockableCollectionBase
	{
		private Hashtable bySourceType = new Hashtable();
		private Hashtable byName = new Hashtable();

		/// <summary>
		/// Gets the <see cref="Type"/> at the specified index.
		/// </summary>
		public Type this[int index]
		{
			get { return (Type) InnerList[index]; }
		}

		/// <summary>
		/// Gets the <see cref="Type"/> built from the specified <see cref="System.Type"/>, or <see langword="null"/>.
		/// </summary>
		public Type this[System.Type sourceType]
		{
			get { return (Type) bySourceType[sourceType]; }
		}

		/// <summary>
		/// Gets the <see cref="Type"/> with the specified full type name or name, or <see langword="null"/>.
		/// </summary>
		public Type this[string name]
		{
			get { return (Type) byName[name]; }
		}

		/// <summary>
		/// Adds a <see cref="Type"/> to the end of the collection.
		/// </summary>
		public int Add(Type type)
		{
			return List.Add(type);
		}

		/// <summary>
		/// Determines whether the collection contains the <see cref="Type"/>.
		/// </summary>
		public bool Contains(Type type)
		{
			return List.Contains(type);
		}

		/// <exclude/>
		protected override void OnInsert(int index, object value)
		{
			Type type = (Type) value;
			if (type.SourceType != null && bySourceType[type.SourceType] != null)
				throw new InvalidOperationException(String.Format("Type \"{0}\" is already in the collection.", type.Name));
		}

		/// <exclude/>
		protected override void OnInsertComplete(int index, object value)
		{
			// Keys: the source type, its full name, the type name and its aliases.
			Type type = (Type) value;
			if (type.SourceType != null)
			{
				bySourceType[type.SourceType] = type;
				byName[type.SourceType.FullName] = type;
			}
			if (byName[type.Name] == null) byName[type.Name] = type;
			foreach (string alias in type.Aliases)
				if (byName[alias] == null) byName[alias] = type;
		}

		/// <exclude/>
		protected override void OnRemoveComplete(int index, object value)
		{
			Rehash();
		}

		/// <exclude/>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			Rehash();
		}

		/// <exclude/>
		protected override void OnClearComplete()
		{
			Rehash();
		}

		private void Rehash()
		{
			bySourceType.Clear();
			byName.Clear();
			for (int i = 0; i < Count; i++) OnInsertComplete(i, InnerList[i]);
		}

		/// <exclude/>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is Type))
				throw new ArgumentException("The specified value is not a Type instance.");
		}
	}
}

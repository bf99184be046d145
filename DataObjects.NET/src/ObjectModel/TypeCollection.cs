using System;
using System.Collections;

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
		protected override void OnInsertComplete(int index, object value)
		{
			// Keys: the source type, its full name, the type name and its aliases.
			Type type = (Type) value;
			bySourceType[type.SourceType] = type;
			byName[type.SourceType.FullName] = type;
			if (byName[type.Name] == null) byName[type.Name] = type;
			foreach (string alias in type.Aliases)
				if (byName[alias] == null) byName[alias] = type;
		}
	}
}

using System;
using System.Collections;
using System.ComponentModel;
using DataObjects.NET.Offline.UndoActions;
using DataObjects.NET.Offline.Helpers;

namespace DataObjects.NET.Offline
{
	/// <summary>
	/// Represents <see cref="IList"/> of <see cref="Offline.DataObject"/>'s and implements <see cref="ISupportInitialize"/>.
	/// </summary>
	[Serializable()]
	internal class DataObjectCollectionImplementation : IDataObjectCollectionImplementation, ISupportInitialize
	{
		#region Public properties

		/// <summary>
		/// Gets a value indicating whether this instance is initializing.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if this instance is initializing; otherwise, <see langword="false"/>.
		/// </value>
		public bool IsInitializing
		{
			get
			{
				return m_initCounter > 0;
			}
		}

		/// <summary>
		/// Signals the object that initialization is starting. The object is told to not respond
		/// to any change notifications.
		/// </summary>
		public void BeginInit()
		{
			// Init calls nest. Only the EndInit that brings the counter back to 0 raises a single
			// Reset in place of per-item events.
			m_initCounter++;
		}

		/// <summary>
		/// Signals the object that initialization is complete. The object may then
		/// handle change notifications again.
		/// </summary>
		public void EndInit()
		{
			// Extra EndInit calls are ignored, so the counter never goes negative.
			if (m_initCounter > 0)
			{
				m_initCounter--;
				if (m_initCounter == 0)
				{
					this.collection.OnListChangedInner(new ListChangedEventArgs(ListChangedType.Reset, -1, -1));
				}
			}
		}

		internal Hashtable ItemsIndex
		{
			get
			{
				return itemsIndex;
			}
		}

		/// <summary>
		/// Gets flag indicating whether collection is loaded.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				return loaded;
			}
		}

		internal void SetIsLoaded(bool loaded)
		{
			this.loaded = loaded;
		}

		/// <summary>
		/// Gets <see cref="DataObjectCollection"/> which owns this instance.
		/// </summary>
		internal DataObjectCollection Collection
		{
			get
			{
				return collection;
			}
		}

		#endregion

		#region Subsribing / unsubsribing

		public void Attach()
		{
		}

		public void Detach()
		{
		}

		#endregion

		/// <summary>
		/// Loads collection. Removes items that aren't in database and adds
		/// items that were found there.
		/// </summary>
		void Load()
		{
			lock (collection.objectSet)
			{
				SavepointController controller = new SavepointController(collection.ObjectSet, TransactionMode.NewTransactionRequired);
				try
				{
					// The snapshot undo action is recorded before anything changes, so a rollback
					// restores the pre-load contents. It is skipped while the owner is
					// deserializing.
					BeginInit();

					// create undoaction
					if (!collection.Owner.IsDeserializing)
					{
						collection.objectSet.LastSavepoint.UndoActions.Add(new DocSnapshotUndoAction(this, false));
					}

					// fill descriptor - to load only fields from document object 
					TypeFillDescriptor descriptor = collection.Owner.GetDescriptorToFill();
					FieldFillDescriptor fieldFillDescriptor = descriptor.FieldFillDescriptors[collection.Field];
					if (collection.Culture != null)
					{
						fieldFillDescriptor.AddCultureNames(collection.Culture.Name);
					}
					fieldFillDescriptor.Load = true;

					ArrayList fromInitialFind = new ArrayList();
					ArrayList notFromInitialFind = new ArrayList();

					// Before the load, a null entry in itemsIndex means the key is known to be
					// absent, and any other value means it was added or confirmed present. The
					// split is taken before FillObject so this local knowledge can be reapplied
					// afterwards.
					foreach (Key key in itemsIndex.Keys)
					{
						if (itemsIndex[key] == null)
						{
							notFromInitialFind.Add(key);
						}
						else
						{
							fromInitialFind.Add(key);
						}
					}

					collection.Owner.objectSet.FillObject(collection.Owner, descriptor);

					bool rebuildNeeded = false;

					// Keys marked absent are dropped from the loaded items. Since removals shift
					// positions, the index is rebuilt once afterwards rather than after each
					// removal.
					foreach (Key key in notFromInitialFind)
					{
						if (itemsIndex.Contains(key))
						{
							items.Remove(key);

							rebuildNeeded = true;
						}
					}

					if (rebuildNeeded)
					{
						itemsIndex.Clear();
						int index = 0;
						foreach (Key key in items)
						{
							itemsIndex.Add(key, index++);
						}
					}

					// Keys known present but missing from the loaded data are appended.
					foreach (Key key in fromInitialFind)
					{
						if (!itemsIndex.Contains(key))
						{
							InnerAdd(key);
						}
					}

					loaded = true;

					controller.Commit();
				}
				catch (Exception error)
				{
					// Rollback then rethrow. The finally block still ends the init and raises
					// Reset.
					controller.Rollback(error);
					throw;
				}
				finally
				{
					EndInit();
				}
			}
		}

		#region IList implementation

		public int Count
		{
			get
			{
				// Any positional access forces a load first.
				if (!loaded) Load();
				return items.Count;
			}
		}

		public Key[] GetContainedItems()
		{
			// Before loading, this returns every key the index knows, including keys whose entry
			// is null.
			Key[] result = new Key[itemsIndex.Count];
			if (loaded)
			{
				items.CopyTo(result, 0);
			}
			else
			{
				itemsIndex.Keys.CopyTo(result, 0);
			}
			return result;
		}

		/// <summary>
		/// Returns an enumerator that iterates through the <see cref="System.Collections.IEnumerable"> collection</see>.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> for the <see cref="IEnumerable">collection</see>.</returns>
		public IEnumerator GetEnumerator()
		{
			if (!loaded) Load();
			return new DataObjectCollectionEnumerator(this.Collection, items.GetEnumerator());
		}

		/// <summary>
		/// Removes all items from the <see cref="ArrayList">collection</see>.
		/// </summary>
		public void Clear()
		{
			if (!collection.Owner.IsDeserializing && !IsInitializing)
			{
				collection.objectSet.LastSavepoint.UndoActions.Add(new DocSnapshotUndoAction(this, true));
			}
			InnerClear();
		}

		internal void InnerClear()
		{
			try
			{
				BeginInit();
				items.Clear();
				itemsIndex.Clear();
			}
			finally
			{
				EndInit();
			}
		}

		/// <summary>
		/// Determines whether the collection contains a specific value.
		/// </summary>
		/// <param name="value">The <see cref="Key">object</see> to locate in the collection. </param>
		/// <param name="skipRemoteCall">A flag indicating whether a demand to the database should be 
		/// made or only check from local data</param>
		/// <returns><see langword="true"/> if the <see cref="Key">object</see> is found in the collection; 
		/// otherwise, <see langword="false"/>.</returns>
		public bool Contains(Key value, bool skipRemoteCall)
		{
			bool notIndexed = !itemsIndex.ContainsKey(value);
			if (!skipRemoteCall)
			{
				// A database check is made only while the collection is unloaded and both keys
				// have positive IDs. The answer is cached in itemsIndex as -1 (present) or null
				// (absent), so repeated calls skip the database.
				if (notIndexed && !loaded && value.ID > 0)
				{
					if (collection.Owner.Key.ID > 0)
					{
						string cultureName = collection.Culture == null ? null : collection.Culture.Name;

						bool contains = collection.objectSet.CheckContainment(collection.Owner.Key, collection.Field.Name, cultureName, value);
						itemsIndex[value] = contains ? (object)-1 : null;
					}
				}
			}
			return (itemsIndex[value] != null);
		}

		public int IndexOf(Key value)
		{
			if (!loaded) Load();
			object index = itemsIndex[value];
			if (index != null)
			{
				return (int)index;
			}
			return -1;
		}

		public Key GetItem(int index)
		{
			if (!loaded) Load();
			return items[index];
		}

		/// <summary>
		/// Adds an <see cref="Key">object</see> to the end of the <see cref="ArrayList">collection</see>.
		/// </summary>
		/// <param name="value">The <see cref="Key">object</see> to be added to the end of the <see cref="ArrayList">collection</see>.</param>
		/// <param name="skipRemoteCall">A flag indicating whether a demand 
		/// to the database should be made</param>
		/// <returns>Index of added item.</returns>
		/// <exception cref="InvalidOperationException">Collection already contains item.</exception>
		public int Add(Key value, bool skipRemoteCall)
		{
			if (Contains(value, skipRemoteCall)) throw new InvalidOperationException(string.Format("Collection already contains item with ID={0}.", value));

			if (!collection.Owner.IsDeserializing && !IsInitializing)
			{
				// When loaded, a per-item undo action is enough. When unloaded, positions are
				// unknown, so the whole state is snapshotted. Nothing is recorded during
				// deserialization or between BeginInit and EndInit.
				if (loaded)
				{
					collection.objectSet.LastSavepoint.UndoActions.Add(new AddDocItemUndoAction(this, value));
				}
				else
				{
					collection.objectSet.LastSavepoint.UndoActions.Add(new DocSnapshotUndoAction(this, true));
				}
			}
			return InnerAdd(value);
		}

		internal int InnerAdd(Key value)
		{
			// An unloaded collection has no positions, so -1 marks the key as present but
			// unplaced, and no ItemAdded event is raised.
			int result = loaded ? items.Add(value) : -1;
			itemsIndex[value] = result;

			if (loaded) collection.OnListChangedInner(new ListChangedEventArgs(ListChangedType.ItemAdded, result));
			return result;
		}

		/// <summary>
		/// Removes the specified value from the <see cref="ArrayList">collection</see>.
		/// </summary>
		/// <param name="value">The <see cref="Key">object</see> to be removed from the <see cref="ArrayList">collection</see>.</param>
		/// <param name="skipRemoteCall">A flag indicating whether a demand 
		/// to the database should be made or only check in memory</param>
		/// <exception cref="InvalidOperationException">Collection does not contain item.</exception>
		public void Remove(Key value, bool skipRemoteCall)
		{
			if (IsLoaded && !Contains(value, skipRemoteCall)) throw new InvalidOperationException(string.Format("Collection does not contain item with ID={0}.", value));
			if (!collection.Owner.IsDeserializing && !IsInitializing)
			{
				if (loaded)
				{
					collection.objectSet.LastSavepoint.UndoActions.Add(new RemoveDocItemUndoAction(this, value));
				}
				else
				{
					collection.objectSet.LastSavepoint.UndoActions.Add(new DocSnapshotUndoAction(this, true));
				}
			}
			InnerRemove(value);
		}

		internal void InnerRemove(Key value)
		{
			int index = -1;
			if (loaded)
			{
				object storedIndex = itemsIndex[value];

				if (storedIndex != null)
				{
					index = (int)storedIndex;

					// RemoveAt shifts every later item, so the whole index is rebuilt. Each
					// removal therefore costs O(n).
					items.RemoveAt(index);

					// Rebuild 'itemsIndex'
					itemsIndex.Clear();
					int i = 0;
					foreach (Key key in items)
					{
						itemsIndex.Add(key, i++);
					}
				}
			}
			else
			{
				// When unloaded, null records the key as absent, and Load later drops it from the
				// fetched items.
				itemsIndex[value] = null;
			}
			if (index >= 0) collection.OnListChangedInner(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
		}

		internal void InnerInsert(int index, Key value)
		{
			if (loaded)
			{
				items.Insert(index, value);

				// Rebuild 'itemsIndex'
				itemsIndex.Clear();
				int i = 0;
				foreach (Key key in items)
				{
					itemsIndex.Add(key, i++);
				}
			}
			else
			{
				itemsIndex[value] = -1;
			}
			if (loaded) collection.OnListChangedInner(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
		}

		public void SetItem(Key oldValue, Key newValue)
		{
			if (oldValue != newValue)
			{
				if (!Contains(oldValue, false)) throw new InvalidOperationException(string.Format("Collection does not contain item with ID={0}.", oldValue));
				if (!collection.Owner.IsDeserializing && !IsInitializing)
				{
					if (loaded)
					{
						collection.objectSet.LastSavepoint.UndoActions.Add(new SetDocItemUndoAction(this, oldValue, newValue));
					}
					else
					{
						collection.objectSet.LastSavepoint.UndoActions.Add(new DocSnapshotUndoAction(this, true));
					}
				}
				InnerSetItem(oldValue, newValue);
			}
		}

		internal void InnerSetItem(Key oldValue, Key newValue)
		{
			int i = -1;
			if (loaded)
			{
				i = IndexOf(oldValue);
				items[i] = newValue;
			}
			// The old key is removed first so the new key takes over its slot. When unloaded, the
			// new key gets -1.
			itemsIndex.Remove(oldValue);
			itemsIndex[newValue] = i;
			if (i > -1) collection.OnListChangedInner(new ListChangedEventArgs(ListChangedType.ItemChanged, i));
		}

		public int SavedNumberOfRemovedItems
		{
			get
			{
				return savedNumberOfRemovedItems;
			}
			set
			{
				if (savedNumberOfRemovedItems == value) return;
				if (!collection.Owner.IsDeserializing && !IsInitializing)
				{
					collection.objectSet.LastSavepoint.UndoActions.Add(new SavedNumberOfRemovedItemsUndoAction(this));
				}
				savedNumberOfRemovedItems = value;
			}
		}

		public bool IsValid
		{
			get
			{
				// The collection is valid while no objects have been removed since the last check.
				// Invalidate stores -1, which is below any count, so it forces a recheck.
				return savedNumberOfRemovedItems >= collection.ObjectSet.offlineItems.DataObjects.Removed.Count;
			}
		}

		public void EnsureValidity()
		{
			if (!IsValid)
			{
				ArrayList itemsToRemove = new ArrayList();
				foreach (object id in collection.ObjectSet.offlineItems.DataObjects.Removed.Keys)
				{
					if (itemsIndex[id] != null)
					{
						itemsToRemove.Add(id);
					}
				}
				int count = itemsToRemove.Count;
				try
				{
					if (count > 0)
					{
						// More than five removals are batched under one init, so a single Reset
						// replaces the ItemDeleted events. With 3 removals, 3 ItemDeleted events
						// fire; with 6, one Reset fires. Removals inside the init record no undo
						// action, so one snapshot is recorded for them.
						if (count > 5)
						{
							BeginInit();
							if (!collection.Owner.IsDeserializing)
							{
								collection.objectSet.LastSavepoint.UndoActions.Add(new DocSnapshotUndoAction(this, false));
							}
						}
						foreach (Key id in itemsToRemove)
						{
							Remove(id,true);
						}
					}
					// The field is written directly, so no SavedNumberOfRemovedItemsUndoAction is
					// recorded.
					savedNumberOfRemovedItems = collection.ObjectSet.offlineItems.DataObjects.Removed.Count;
				}
				finally
				{
					if (count > 5) EndInit();
				}
			}
		}

		public void Invalidate()
		{
			savedNumberOfRemovedItems = -1;
		}

		public void Merge(MergeCallContext context, IDataObjectCollectionImplementation impl)
		{
			try
			{
				// The counter is raised directly rather than through BeginInit, so the finally
				// block can hand the Reset to the merge context. Inside the counter, Clear records
				// no extra undo action.
				m_initCounter++;
				if (!collection.Owner.IsDeserializing)
				{
					collection.objectSet.LastSavepoint.UndoActions.Add(new DocSnapshotUndoAction(this, false));
				}
				Hashtable removed = collection.objectSet.offlineItems.DataObjects.Removed;
				DataObjectCollectionImplementation implementation = (DataObjectCollectionImplementation)impl;
				Clear();
				// The loaded flag is copied after Clear so InnerAdd places keys the way the source
				// did. Keys removed in this object set are skipped.
				loaded = implementation.loaded;
				for (int i = 0; i < implementation.items.Count; i++)
				{
					Key id = implementation.items[i];
					if (!removed.Contains(id))
					{
						InnerAdd(id);
					}
				}
				// An unloaded source knows its keys only by its index (-1 present, null absent).
				if (!loaded)
				{
					foreach (DictionaryEntry entry in implementation.itemsIndex)
					{
						if (!removed.Contains(entry.Key))
						{
							itemsIndex[entry.Key] = entry.Value;
						}
					}
				}
			}
			finally
			{
				if (m_initCounter > 0)
				{
					m_initCounter--;
					if (m_initCounter == 0)
					{
						if (context != null)
						{
							context.AddDelayedEvent(this.collection, new ListChangedEventDescriptor(ListChangedType.Reset));
						}
						else
						{
							this.collection.OnListChangedInner(new ListChangedEventArgs(ListChangedType.Reset, -1, -1));
						}
					}
				}
			}
		}

		#endregion

		#region Private fields

		bool loaded;
		DataObjectCollection collection;
		KeyCollection items = new KeyCollection();
		Hashtable itemsIndex = new Hashtable();

		int m_initCounter;

		int savedNumberOfRemovedItems;

		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="DataObjectCollectionImplementation"/> type.
		/// </summary>
		internal DataObjectCollectionImplementation(DataObjectCollection collection)
		{
			savedNumberOfRemovedItems = 0;
			this.collection = collection;
		}

		internal DataObjectCollectionImplementation(DataObjectCollection collection, bool loaded) : this(collection)
		{
			this.loaded = loaded;
		}

		internal DataObjectCollectionImplementation(DataObjectCollection collection, Key[] keys, bool loaded) :
				this(collection, loaded)
		{
			// Keys are added directly, with no undo actions or change events.
			for (int i = 0; i < keys.Length; i++)
			{
				Key key = keys[i];
				int index = items.Add(key);
				itemsIndex[key] = index;
			}
		}
	}
}

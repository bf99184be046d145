namespace DataObjects.NET {

  /// <summary>
  /// Represents marshal by reference collection.
  /// </summary>
  [System.Serializable]
  public abstract class MarshalByRefCollectionBase : System.MarshalByRefObject, System.Collections.IList, IDebugDump
  {
    private System.Collections.IList list = new System.Collections.ArrayList();

    ///<summary>
    /// Returns number of elemnts stored in collection.
    /// <seealso cref="System.Collections.ICollection.Count"/>
    ///</summary>
    public int Count {
      get { return list.Count; }
    }

    /// <summary>
    /// Gets or sets the inner list.
    /// </summary> 
    protected System.Collections.IList InnerList {
      get { return list; }
      set { list = value; }
    }

    /// <summary>
    /// Gets the list with collection items.
    /// </summary>
    protected System.Collections.IList List {
      // Writing through List runs the hooks; writing through InnerList bypasses them.
      get { return this; }
    }
    /// <summary>
    /// Removes all elements from the System.Collections.IList. 
    /// <seealso cref="System.Collections.IList.Clear"/>
    /// </summary>
    public void Clear()
    {
      // Clear calls no per-item validation or remove hooks; subclasses see only the clear hooks.
      OnChange();
      OnClear();
      InnerList.Clear();
      OnClearComplete();
      OnChangeComplete();
    }

    /// <summary>
    /// Removes the System.Collections.IList item at the specified index.
    /// <seealso cref="RemoveAt"/>
    /// <param name="index">
    /// The zero-based index of the item to remove.
    /// </param>
    /// </summary>
    public void RemoveAt(int index)
    {
      if (index<0 || index>=InnerList.Count)
        throw new System.ArgumentOutOfRangeException("Index is out of range.");
      object item = InnerList[index];
      // Validating the stored item lets overrides refuse removal of particular items.
      OnValidate(item);
      OnChange();
      OnRemove(index,item);
      InnerList.RemoveAt(index);
      OnRemoveComplete(index, item);
      OnChangeComplete();
    }

    #region IList implementation

    void System.Collections.ICollection.CopyTo(System.Array array, int index)
    {
      InnerList.CopyTo(array, index);
    }

    bool System.Collections.ICollection.IsSynchronized
    {
      get {
        return InnerList.IsSynchronized;
      }
    }

    object System.Collections.ICollection.SyncRoot
    {
      get {
        return InnerList.SyncRoot;
      }
    }

    bool System.Collections.IList.IsFixedSize
    {
      get {
        return InnerList.IsFixedSize;
      }
    }

    bool System.Collections.IList.IsReadOnly
    {
      get {
        return InnerList.IsReadOnly;
      }
    }

    object System.Collections.IList.this[int index]
    {
      get {
        return InnerList[index];
      }
      set {
        if (index<0 || index>=InnerList.Count)
          throw new System.ArgumentOutOfRangeException("Index is out of range.");
        object oldValue = InnerList[index];
        // Reference equality: assigning the same instance skips validation and all hooks.
        if (oldValue == value)
          return;
        OnValidate(value);
        OnChange();
        OnSet(index,oldValue,value);
        // If OnSet throws, nothing has changed yet; failures after this point are undone by
        // restoring the old value.
        InnerList[index] = value;
        try {
          OnSetComplete(index,oldValue,value);
          OnChangeComplete();
        }
        catch (System.Exception) {
          InnerList[index] = oldValue;
          throw;
        }
      }
    }

    int System.Collections.IList.Add(object value)
    {
      OnValidate(value);
      // OnInsert receives the position the item will take, which is the current Count.
      int index = InnerList.Count;
      OnChange();
      OnInsert(index,value);
      int newIndex = InnerList.Add(value);
      try {
        OnInsertComplete(index,value);
        OnChangeComplete();
      }
      catch (System.Exception) {
        // Undo the append if a completion hook throws, so hooks can veto the change.
        InnerList.RemoveAt(newIndex);
        throw;
      }
      return newIndex;
    }

    bool System.Collections.IList.Contains(object value)
    {
      return InnerList.Contains(value);
    }

    int System.Collections.IList.IndexOf(object value)
    {
      return InnerList.IndexOf(value);
    }

    void System.Collections.IList.Insert(int index, object value)
    {
      // Index equal to Count is allowed and appends.
      if (index<0 || index>InnerList.Count)
        throw new System.ArgumentOutOfRangeException("Index is out of range.");
      OnValidate(value);
      OnChange();
      OnInsert(index,value);
      InnerList.Insert(index,value);
      try {
        OnInsertComplete(index,value);
        OnChangeComplete();
      }
      catch (System.Exception) {
        InnerList.RemoveAt(index);
        throw;
      }
    }

    void System.Collections.IList.Remove(object value)
    {
      // Validation runs before the lookup, so a null argument raises ArgumentNullException, not
      // the not-found error.
      OnValidate(value);
      int index = InnerList.IndexOf(value);
      if (index<0)
        throw new System.ArgumentException("Argument wasn't found.");
      OnChange();
      OnRemove(index,value);
      InnerList.RemoveAt(index);
      // Unlike set, add and insert, removals are not rolled back if a completion hook throws.
      OnRemoveComplete(index,value);
      OnChangeComplete();
    }
    #endregion

    #region On- virtual methods
    protected virtual void OnChange() {}
    protected virtual void OnChangeComplete() {}
    protected virtual void OnClear() {}
    protected virtual void OnClearComplete() {}
    protected virtual void OnInsert(int index, object value) {}
    protected virtual void OnInsertComplete(int index, object value) {}
    protected virtual void OnRemove(int index, object value) {}
    protected virtual void OnRemoveComplete(int index, object value) {}
    protected virtual void OnSet(int index, object oldValue, object newValue) {}
    protected virtual void OnSetComplete(int index, object oldValue, object newValue) {}
    protected virtual void OnValidate(object value)
    {
      // Default rule: items are never null when added through this class.
      if (value == null)
        throw new System.ArgumentNullException("value");
    }
    #endregion
    
    /// <summary>
    /// Outputs the <see cref="MarshalByRefCollectionBase" /> to the specified <see cref="System.IO.TextWriter"/>.
    /// </summary>
    /// <param name="output">The output.</param>
    /// <param name="indent">The indent.</param>
    public virtual void Dump(System.IO.TextWriter output, string indent)
    {
      output.WriteLine(indent+"("+this.GetType().Name+"):");
      DumpMembers(output, indent+" ");
    }

    /// <summary>
    /// Outputs the <see cref="MarshalByRefCollectionBase" /> members to the specified <see cref="System.IO.TextWriter"/>.
    /// </summary>
    /// <param name="output">The output.</param>
    /// <param name="indent">The indent.</param>
    public virtual void DumpMembers(System.IO.TextWriter output, string indent)
    {
      int i = 0;
      // if there is any data in list
      if (this.Count!=0) {
        System.Collections.IList rlist = this.List;

        // try to sort list
        if (rlist[0] is System.IComparable) {
          try {
            // A copy is sorted so the stored order is left unchanged; item numbers in the dump
            // follow the sorted order.
            System.Collections.ArrayList slist = new System.Collections.ArrayList(this.InnerList);
            slist.Sort();
            rlist = slist;
          }
          catch {
          }
        }

        output.WriteLine(indent+"List:");
        foreach (object item in rlist) {
          output.WriteLine(indent+"#{0}:", i++);
          this.DumpItem(item, output, indent+" ");
        }
      }
      else
        output.WriteLine(indent+"Empty");
    }

    public virtual void DumpItem(object item, System.IO.TextWriter output, string indent)
    {
      IDebugDump itemDump = item as IDebugDump;
      if (itemDump!=null)
        itemDump.Dump(output, indent);
      else
        output.WriteLine(indent+item.ToString());
    }

    #region Constructor
    /* *************************************************
     * 
     * constructor
     * 
     * *************************************************
    */
    protected MarshalByRefCollectionBase()
    {
    }
    #endregion

    #region Public method

    /// <summary>
    /// Returns the <see cref="System.Collections.IEnumerator"/> for current collection.
    /// <seealso cref="System.Collections.IEnumerator"/>
    /// </summary>
    /// <returns>The <see cref="System.Collections.IEnumerator"/> for current collection.</returns>
    public virtual System.Collections.IEnumerator GetEnumerator()
    {
      return new MarshalByRefCollectionBaseEnumerator(this, this.InnerList.GetEnumerator());
    }
    #endregion

  }

  /// <summary>
  /// Defines lockable collections.
  /// </summary>
  [System.Serializable()]
  public abstract class MarshalByRefLockableCollectionBase : MarshalByRefCollectionBase, ILockable, System.Runtime.Serialization.ISerializable
  {
    /// <summary>
    /// Returns <see langword="true" /> if this instance is locked; otherwise, <see langword="false"/>.
    /// </summary>
    public bool IsLocked {
      // Locking swaps the ArrayList for an array, so the lock state is the runtime type of the
      // inner list, and it survives serialization because the array itself is stored.
      get { return this.InnerList is System.Array; }
    }

    #region Constructor
    /* *************************************************
     * 
     * constructor
     * 
     * *************************************************
    */
    protected MarshalByRefLockableCollectionBase()
    {
    }
    /// <summary>Initializes a new instance of the <see cref="MarshalByRefLockableCollectionBase"/> class.</summary>
    /// <param name="info">The SerializatInfo.</param>
    /// <param name="context">Streaming context.</param>
    protected MarshalByRefLockableCollectionBase(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      InnerList = (System.Collections.IList)info.GetValue("InnerList", typeof(System.Collections.IList));
    }
    #endregion

    #region Public method
    /// <summary>Locks instance.</summary>
    public void Lock()
    {
      // false - lock nonrecursive
      this.Lock(false);
    }

    /// <summary>Locks instance.</summary>
    /// <param name="recursive">If <see langword="true"/>, performe recursive locking.</param>
    public virtual void Lock(bool recursive)
    {
      // An unlocked inner list must be an ArrayList here, or the cast throws.
      if (!this.IsLocked) {
        // convert arraylist to array
        System.Collections.ArrayList tempArrayList = (System.Collections.ArrayList)this.InnerList;

        this.InnerList = tempArrayList.ToArray();
      }
      // This runs even when already locked, so a later Lock(true) still locks items added before
      // the first lock.
      if (recursive) {
        // iterate thru all collection items
        foreach (object item in this.InnerList) {
          // if item is lockable 
          if (item is ILockable)
            // lock it
            ((ILockable)item).Lock(recursive);
        }
      }

    }
    #endregion

    #region On- virtual methods

    protected override void OnChange()
    {
      // Every public change path calls OnChange before touching the inner list, so a locked
      // collection throws before anything is modified.
      if (this.IsLocked)
        throw new DataObjects.NET.Exceptions.InstanceIsLockedException("Collection is locked.");
    }
    #endregion

    #region ISerializable Members
    /// <summary>Implements ISerializable interface.</summary>
    /// <param name="info">The info.</param>
    /// <param name="context">The context.</param>
    public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info,	System.Runtime.Serialization.StreamingContext context)
    {
      // Only the inner list is stored; the deserialization constructor reads it back under the
      // same key, replacing the ArrayList from the field initializer.
      info.AddValue("InnerList", InnerList, typeof(System.Collections.IList));
    }
    #endregion
  }

}

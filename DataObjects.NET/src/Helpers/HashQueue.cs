namespace DataObjects.NET.Helpers
{
  using System;
  using System.Collections;

  /// <summary>
  /// The <see cref="Queue"/> inheritor that tracks how many times each object was added to it
  /// and optionally allows to enqueue each object only once.
  /// </summary>
  /// <remarks>
  /// The class uses <see cref="GetHashCode">hash code</see>
  /// to check whether an item already exists in the queue or not. It also tracks the number of times when the item was 
  /// added to the queue and when it was removed from it.
  /// </remarks>
  public class HashQueue : Queue, IDictionary
  {
    /// <summary>
    /// Sentinel for items fully dequeued while enqueueOnce is set; Enqueue treats such an item as
    /// already processed and drops it.
    /// </summary>
    private static readonly object Processed = new object();

    private readonly bool enqueueOnce;
    private readonly Hashtable elementHash = new Hashtable();
    /// <summary>
    /// The logical size. Remove leaves cancelled copies in the base queue, so base.Count would
    /// overstate it.
    /// </summary>
    private int count;

    #region Queue members

    /// <returns>A shallow copy of <see cref="HashQueue"/>.</returns>
    /// <filterpriority>2</filterpriority>
    public override object Clone()
    {
      return new HashQueue(this);
    }

    /// <summary>
    /// Removes all objects from the <see cref="HashQueue"/>.
    /// </summary>
    public override void Clear()
    {
      base.Clear();
      // The hash must be cleared together with the base queue; otherwise stale skip counts would
      // hide later copies of the same items.
      elementHash.Clear();
      count = 0;
    }

    /// <summary>
    /// Adds an object to the end of the <see cref="HashQueue"/>.
    /// </summary>
    /// <param name="obj">The object to add to the <see cref="HashQueue"/>.</param>
    /// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
    public override void Enqueue(object obj)
    {
      if (obj == null)
        throw new ArgumentNullException("obj");
      // The Hashtable uses the item's GetHashCode and Equals, so equal objects share one counter.
      object entry = elementHash[obj];
      bool wasProcessed = false;
      if (entry == Processed) {
        wasProcessed = true; // Object was enqueued and removed from hash
        entry = null;
      }
      // EnqueueCounter is a struct, so this is a copy. Every change must be written back into
      // elementHash, as happens further down.
      EnqueueCounter newCounter;
      if (entry == null) {
        newCounter = new EnqueueCounter(0);
      }
      else {
        newCounter = (EnqueueCounter) entry;
        // A counter left at zero by Remove does not mark the item as processed, so it may be
        // enqueued again even when enqueueOnce is set.
        wasProcessed |= (newCounter.EnqueueCount!=0); // object was enqueued more once
      }
      // Enqueue object only if it is new one (or specified explicitly enqueueOnce==false)
      if (!enqueueOnce || !wasProcessed) {
        count++;
        newCounter.EnqueueCount++;
        elementHash[obj] = newCounter;
        base.Enqueue(obj);
      }
    }

    /// <summary>
    /// Removes and returns the object at the beginning of the <see cref="HashQueue"/>.
    /// </summary>
    /// <returns>The object that is removed from the beginning of the <see cref="HashQueue"/>.</returns>
    /// <exception cref="InvalidOperationException">The <see cref="HashQueue"/> is empty.</exception>
    public override object Dequeue()
    {
      object obj;
      EnqueueCounter counter;
      while (true) {
        // Throws InvalidOperationException when the base queue is empty, which can happen after
        // discarding copies cancelled by Remove.
        obj = base.Dequeue();
        counter = (EnqueueCounter) elementHash[obj];
        // Cancelled copies are always the oldest ones. For example, after Enqueue(A), Enqueue(A),
        // Remove(A) and Enqueue(A), SkipCount is 2, the first two A's are discarded and the third
        // is returned.
        if (counter.SkipCount>0) {
          counter.SkipCount--;
          elementHash[obj] = counter;
        }
        else
          break;
      }

      count--;
      counter.EnqueueCount--;
      // When the last live copy leaves, enqueueOnce keeps a Processed marker so the item can never
      // be queued again; otherwise the entry is dropped.
      if (counter.EnqueueCount == 0) {
        if (enqueueOnce)
          elementHash[obj] = Processed;
        else
          elementHash.Remove(obj);
      }
      else
        elementHash[obj] = counter;
      return obj;
    }

    /// <summary>
    /// Copies the <see cref="HashQueue"/> to an existing one-dimensional <see cref="Array"/>, starting at the specified array index.
    /// </summary>
    /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="HashQueue"/>. The <see cref="Array"/> must have zero-based indexing.</param>
    /// <param name="index">The <see cref="Int32"/> zero-based index in array at which copying begins.</param>
    /// <exception cref="ArgumentNullException"><paramref name="array"/> is <see langword="null"/>.</exception>
    /// <exception cref="ArgumentException">
    /// <para><paramref name="array"/> is multidimensional.</para>
    /// <para>-or-</para>
    /// <para>The number of elements in the source <see cref="Array"/> is greater than the available space from index to the end of the destination array.</para>
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
    /// <exception cref="InvalidCastException">The type of the source is <see cref="Array"/> cannot be cast automatically to the type of the destination.</exception>
    public override void CopyTo(Array array, int index)
    {
      if (array == null)
        throw new ArgumentNullException("array");
      if (array.Rank!=1)
        throw new ArgumentException("Multidimentional arrays are mot supported.", "array");
      if (index<0)
        throw new ArgumentOutOfRangeException("arrayIndex", "The specified array index is negative.");
      // The space check uses the logical count, which excludes cancelled copies.
      if (array.Length - index < count)
        throw new ArgumentException("Insuficient space in the array to store data.", "array");
      foreach (object value in this)
        array.SetValue(value, index++);
      return;
    }

    /// <summary>
    /// Determines whether an element is in the <see cref="HashQueue"/>.
    /// </summary>
    /// <param name="obj">The object to locate in the <see cref="HashQueue"/>.</param>
    /// <returns><b>true</b> if item is found in the <see cref="HashQueue"/>; otherwise, <b>false</b>.</returns>
    public override bool Contains(object obj)
    {
      object entry = elementHash[obj];
      // Both the Processed marker and a counter zeroed by Remove count as absent.
      return (entry != null) && (entry != Processed) && ((EnqueueCounter) entry).EnqueueCount > 0;
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="HashQueue"/>.
    /// </summary>
    /// <value>The number of elements contained in the <see cref="HashQueue"/>.</value>
    public override int Count
    {
      get { return count; }
    }
    #endregion

    /// <summary>
    /// Adds an object to the <see cref="HashQueue"/>.
    /// </summary>
    /// <param name="key">The object to add.</param>
    /// <param name="value">The object to add; must be equal to <paramref name="key"/>.</param>
    /// <exception cref="ArgumentException"><paramref name="key"/> and <paramref name="value"/> are not equal.</exception>
    public void Add(object key, object value)
    {
      // In the dictionary view each item is both key and value, so the two must be equal.
      if (!Equals(key, value))
        throw new ArgumentException("Key and value must be equal.");
      Enqueue(key);
    }

    /// <returns>A <see cref="IEnumerator"/> for the <see cref="HashQueue"/>.</returns>
    /// <filterpriority>2</filterpriority>
    public override IEnumerator GetEnumerator()
    {
      return new HashQueueEnumerator(this, EnumeratorType.Simple);
    }

    private IEnumerator GetBaseEnumerator()
    {
      return base.GetEnumerator();
    }

    IDictionaryEnumerator IDictionary.GetEnumerator()
    {
      return new HashQueueEnumerator(this, EnumeratorType.Dictionary);
    }

    /// <summary>
    /// Removes all occurrences of the specified object from the <see cref="HashQueue"/>.
    /// </summary>
    /// <param name="key">The object to remove.</param>
    public void Remove(object key)
    {
      // Remove leaves the base queue untouched. It turns live copies into skip counts that Dequeue
      // and the enumerators discard. For example, with EnqueueCount 2 and SkipCount 0 the result
      // is 0 and 2, and count drops by 2.
      object entry = elementHash[key];
      if (entry != null) {
        if (entry != Processed) {
          EnqueueCounter counter = (EnqueueCounter) entry;
          counter.SkipCount += counter.EnqueueCount;
          count -= counter.EnqueueCount;
          counter.EnqueueCount = 0;
          elementHash[key] = counter;
          return;
        }
        // Dropping the Processed marker lets the item be enqueued again even when enqueueOnce is
        // set.
        elementHash.Remove(key);
      }
    }

    /// <summary>
    /// Gets the <paramref name="key"/> if it is contained in the <see cref="HashQueue"/>;
    /// otherwise, <see langword="null"/>. Setting a value adds it to the <see cref="HashQueue"/>.
    /// </summary>
    public object this[object key]
    {
      // Keys and values coincide, so the key itself is returned.
      get { return Contains(key) ? key : null; }
      // Routes through Add, so the assigned value must equal the key.
      set { ((IDictionary) this).Add(key, value); }
    }

    /// <summary>
    /// Gets a collection of objects contained in the <see cref="HashQueue"/>.
    /// </summary>
    public ICollection Keys
    {
      // Keys and Values both return the same live view rather than a snapshot.
      get { return new ValueCollection(this); }
    }

    /// <summary>
    /// Gets a collection of objects contained in the <see cref="HashQueue"/>.
    /// </summary>
    public ICollection Values
    {
      get { return new ValueCollection(this); }
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="HashQueue"/> is read-only or not.
    /// </summary>
    public bool IsReadOnly
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="HashQueue"/> is fixed in size or not.
    /// </summary>
    public bool IsFixedSize
    {
      get { return false; }
    }

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="HashQueue"/> class.
    /// </summary>
    public HashQueue()
      : this(false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HashQueue"/> class.
    /// </summary>
    /// <param name="enqueueOnce">Indicates whether each object can be enqueued only once.</param>
    public HashQueue(bool enqueueOnce)
    {
      this.enqueueOnce = enqueueOnce;
    }

    // ToArray is Queue's own, so the copy keeps the cancelled copies that the cloned skip counts
    // discard.
    private HashQueue(HashQueue source)
      : base(source.ToArray())
    {
      elementHash = source.elementHash == null ? null : (Hashtable) source.elementHash.Clone();
      count = source.count;
      enqueueOnce = source.enqueueOnce;
    }

    #endregion

    #region Implementation

    #region Internal Classes

    /// <summary>
    /// Live view over the queue that yields the items themselves rather than DictionaryEntry pairs,
    /// skipping cancelled copies.
    /// </summary>
    private class ValueCollection : ICollection
    {
      private readonly HashQueue hashQueue;

      public void CopyTo(Array array, int index)
      {
        if (array == null)
          throw new ArgumentNullException("array");
        if (array.Rank != 1)
          throw new ArgumentException("Multidimentional arrays are mot supported.", "array");
        if (index < 0)
          throw new ArgumentOutOfRangeException("arrayIndex", "The specified array index is negative.");
        if (array.Length - index < hashQueue.count)
          throw new ArgumentException("Insuficient space in the array to store data.", "array");
        foreach (object value in this)
          array.SetValue(value, index++);
      }

      public int Count
      {
        get { return hashQueue.count; }
      }

      public object SyncRoot
      {
        get { return hashQueue.SyncRoot; }
      }

      public bool IsSynchronized
      {
        get { return hashQueue.IsSynchronized; }
      }

      public IEnumerator GetEnumerator()
      {
        return new HashQueueEnumerator(hashQueue, EnumeratorType.Simple);
      }

      public ValueCollection(HashQueue hashQueue)
      {
        this.hashQueue = hashQueue;
      }
    }

    /// <summary>
    /// EnqueueCount is the number of live copies in the base queue; SkipCount is the number of
    /// older copies to discard. As a value type, each change is stored back into elementHash.
    /// </summary>
    private struct EnqueueCounter
    {
      public int EnqueueCount;
      public int SkipCount;

      public EnqueueCounter(int enqueueCount)
      {
        EnqueueCount = enqueueCount;
        SkipCount = 0;
      }
    }

    #region Nested type: HashQueueEnumerator

    private class HashQueueEnumerator : IDictionaryEnumerator
    {
      private readonly EnumeratorType enumeratorType;
      /// <summary>
      /// Private copies of skip counts, so enumerating never alters the counters that Dequeue
      /// relies on.
      /// </summary>
      private readonly Hashtable skipCounters = new Hashtable();
      private HashQueue hashQueue;

      private IEnumerator baseEnumerator;

      #region IEnumerator Members

      public bool MoveNext()
      {
        object obj;
        int skipCount;
        while (true) {
          if (!baseEnumerator.MoveNext())
            return false;
          obj = baseEnumerator.Current;
          object localSkipCount = skipCounters[obj];
          // The first time an item appears, its skip count is read from the queue's own counter;
          // later copies use the local remainder.
          if (localSkipCount == null)
            skipCount = ((EnqueueCounter) hashQueue.elementHash[obj]).SkipCount;
          else
            skipCount = (int) localSkipCount;
          // Follows the same rule as Dequeue: the oldest copies of an item are hidden until its
          // skip count is used up.
          if (skipCount <= 0)
            break;
          skipCount--;
          skipCounters[obj] = skipCount;
        }
        return true;
      }

      public void Reset()
      {
        baseEnumerator.Reset();
        skipCounters.Clear();
      }

      public object Current
      {
        get {
          // Simple mode yields the items themselves; Dictionary mode yields entries whose key and
          // value are both the item.
          switch (enumeratorType) {
            case EnumeratorType.Simple:
              return baseEnumerator.Current;
            default:
              return Entry;
          }
        }
      }

      public object Key
      {
        get { return baseEnumerator.Current; }
      }

      public object Value
      {
        get {
          return baseEnumerator.Current;
        }
      }

      public DictionaryEntry Entry
      {
        get {
          object current = baseEnumerator.Current;
          return new DictionaryEntry(current, current);
        }
      }

      #endregion

      public HashQueueEnumerator(HashQueue hashQueue, EnumeratorType enumeratorType)
      {
        this.hashQueue = hashQueue;
        this.enumeratorType = enumeratorType;
        baseEnumerator = hashQueue.GetBaseEnumerator();
      }
    }

    #endregion

    private enum EnumeratorType
    {
      Simple,
      Dictionary
    }

    #endregion
    #endregion
  }
}

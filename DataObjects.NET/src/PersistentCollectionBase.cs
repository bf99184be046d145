namespace DataObjects.NET
{
  using System;
  using System.Collections;
  using DataObjects.NET.Database;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// Base of the values of the collection fields (<see cref="DataObjectCollection"/>, <see cref="ValueTypeCollection"/>).
  /// The items are read on first use in each transaction context; each change is written to the database at once.
  /// </summary>
  public abstract class PersistentCollectionBase : MarshalByRefCollectionBase, ICollection
  {
    private ICollectionField collectionField;
    /// <summary>The instance holding the collection.</summary>
    protected DataObject owner;
    /// <summary>The culture of the collection (null when the field is not translatable).</summary>
    protected Culture culture;
    /// <summary>The transaction context in which the items were read; they are read again in another one.</summary>
    protected TransactionContext loadedIn;

    /// <summary>Gets the number of items; counted in the database when the items are not read.</summary>
    public new int Count
    {
      get { return IsLoaded ? base.Count : Persister.Count(collectionField, culture, owner.Key); }
    }

    /// <summary>Copies the items to the <paramref name="array"/>; ICollection is implemented again so that
    /// its Count and CopyTo (LINQ uses them) read the items first.</summary>
    public void CopyTo(Array array, int index)
    {
      EnsureLoaded();
      InnerList.CopyTo(array, index);
    }

    /// <inheritdoc/>
    public override IEnumerator GetEnumerator()
    {
      EnsureLoaded();
      return base.GetEnumerator();
    }

    /// <inheritdoc/>
    protected override void OnValidate(object value)
    {
      base.OnValidate(value);
      EnsureLoaded();
    }

    /// <inheritdoc/>
    protected override void OnClear()
    {
      Persister.Clear(collectionField, culture, owner.Key);
    }

    /// <inheritdoc/>
    protected override void OnClearComplete()
    {
      loadedIn = owner.Session.TransactionContext;
    }

    /// <summary>Gets the persister of the owner's session.</summary>
    protected Persister Persister
    {
      get { return owner.Session.Persister; }
    }

    /// <summary>Tests whether the items are read in this transaction context and still valid.</summary>
    protected abstract bool IsLoaded { get; }

    /// <summary>Reads the items unless <see cref="IsLoaded"/>.</summary>
    protected abstract void EnsureLoaded();

    /// <summary>
    /// Initializes a new instance of the <see cref="PersistentCollectionBase"/> class.
    /// </summary>
    protected PersistentCollectionBase(DataObject owner, ICollectionField collectionField, Culture culture)
    {
      this.owner = owner;
      this.collectionField = collectionField;
      this.culture = culture;
    }
  }
}

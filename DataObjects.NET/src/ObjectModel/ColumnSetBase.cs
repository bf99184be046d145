using System;
using System.Collections;
using System.IO;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Base of the table and view column sets: the columns that store one field in one culture.
  /// </summary>
  [Serializable]
  public abstract class ColumnSetBase : ICollection, ILockable, IDebugDump
  {
    private Culture culture;
    private bool isLocked;
    /// <summary>
    /// Set by the owning collection on insert, or by the <see cref="RelationDescriptor"/> setter.
    /// </summary>
    internal FieldRelationDescriptor relationDescriptor;

    /// <summary>
    /// Gets or sets the <see cref="Culture"/> of this set (<see langword="null"/> for an untranslated field).
    /// </summary>
    public Culture Culture {
      get { return culture; }
      set {
        if (isLocked)
          throw new InstanceIsLockedException();
        culture = value;
      }
    }

    /// <summary>
    /// Gets or sets the descriptor containing this set. Setting it also adds the set to the
    /// descriptor's collection of its kind, if that collection exists and lacks it.
    /// </summary>
    public FieldRelationDescriptor RelationDescriptor {
      get { return relationDescriptor; }
      set {
        if (relationDescriptor==value)
          return;
        if (isLocked)
          throw new InstanceIsLockedException();
        relationDescriptor = value;
        ColumnSetCollectionBase collection = value==null ? null : GetCollection(value);
        if (collection!=null && !collection.ContainsSet(this))
          ((IList) collection).Add(this);
      }
    }

    /// <summary>
    /// Returns the collection of <paramref name="descriptor"/> that holds sets of this kind.
    /// </summary>
    internal abstract ColumnSetCollectionBase GetCollection(FieldRelationDescriptor descriptor);

    /// <summary>
    /// Gets the <see cref="Field"/> whose value is stored in this set.
    /// </summary>
    public Field RelatedField {
      get { return relationDescriptor==null ? null : relationDescriptor.Field; }
    }

    /// <summary>
    /// Gets a value indicating whether this set is locked.
    /// </summary>
    public bool IsLocked {
      get { return isLocked; }
    }

    /// <summary>
    /// Locks this set.
    /// </summary>
    /// <param name="recursive">Not used: the columns are locked with their tables.</param>
    public virtual void Lock(bool recursive)
    {
      isLocked = true;
    }

    /// <summary>
    /// Removes specified column from this instance without any validation.
    /// </summary>
    public abstract void Remove(IColumn column);

    /// <summary>
    /// Determines whether a column is in this set.
    /// </summary>
    public abstract bool Contains(IColumn column);

    /// <inheritdoc/>
    public abstract void CopyTo(Array array, int index);

    /// <inheritdoc/>
    public abstract int Count { get; }

    /// <inheritdoc/>
    public abstract object SyncRoot { get; }

    /// <inheritdoc/>
    public abstract bool IsSynchronized { get; }

    /// <inheritdoc/>
    public abstract IEnumerator GetEnumerator();

    /// <inheritdoc/>
    public abstract void Dump(TextWriter output, string indent);

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="culture">The <see cref="Culture"/> of the set.</param>
    protected ColumnSetBase(Culture culture)
    {
      this.culture = culture;
    }
  }
}

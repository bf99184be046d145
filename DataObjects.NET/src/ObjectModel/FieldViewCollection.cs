using System;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// The views of an <see cref="ExternalField"/>, one per culture (or one with a <see langword="null"/> culture).
  /// </summary>
  [Serializable]
  public sealed class FieldViewCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the <see cref="View"/> of the specified culture (<see langword="null"/> for an untranslated field), or <see langword="null"/>.
    /// </summary>
    /// <param name="culture">The <see cref="Culture"/> of the view to find.</param>
    public View this[Culture culture] {
      get {
        foreach (View item in InnerList)
          if (item.Culture==culture)
            return item;
        return null;
      }
    }

    /// <summary>
    /// Adds the specified view.
    /// </summary>
    /// <param name="item">The <see cref="View"/> to add.</param>
    /// <returns>The index at which the view has been added.</returns>
    public int Add(View item)
    {
      return List.Add(item);
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="field">The field the views belong to.</param>
    public FieldViewCollection(ExternalField field)
    {
    }
  }
}

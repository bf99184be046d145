using System;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// The tables of an <see cref="ExternalField"/>, one per culture (or one with a <see langword="null"/> culture).
  /// </summary>
  [Serializable]
  public sealed class FieldTableCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the <see cref="Table"/> of the specified culture (<see langword="null"/> for an untranslated field), or <see langword="null"/>.
    /// </summary>
    /// <param name="culture">The <see cref="Culture"/> of the table to find.</param>
    public Table this[Culture culture] {
      get {
        foreach (Table item in InnerList)
          if (item.Culture==culture)
            return item;
        return null;
      }
    }

    /// <summary>
    /// Adds the specified table.
    /// </summary>
    /// <param name="item">The <see cref="Table"/> to add.</param>
    /// <returns>The index at which the table has been added.</returns>
    public int Add(Table item)
    {
      return List.Add(item);
    }

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    /// <param name="field">The field the tables belong to.</param>
    public FieldTableCollection(ExternalField field)
    {
    }
  }
}

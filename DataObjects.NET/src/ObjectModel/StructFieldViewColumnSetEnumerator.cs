using System;
using System.Collections;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Enumerates all <see cref="Column"/>s in <see cref="StructFieldViewColumnSet"/> collection.
  /// </summary>
  public class StructFieldViewColumnSetEnumerator : IEnumerator
  {
    private readonly StructFieldViewColumnSet structColumnSet;
    private IEnumerator columnSetEnumerator;
    private IEnumerator columnEnumerator;

    /// <summary>
    /// Advances the enumerator to the next element of the collection.
    /// </summary>
    /// <returns>
    /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
    /// </returns>
    /// <exception cref="T:System.InvalidOperationException">
    /// The collection was modified after the enumerator was created.
    /// </exception>
    public bool MoveNext()
    {
      if (columnEnumerator != null && columnEnumerator.MoveNext())
        return true;

      if (columnSetEnumerator == null)
        columnSetEnumerator = structColumnSet.ContainedColumns.GetEnumerator();

      while (columnSetEnumerator.MoveNext())
      {
        ColumnSetBase currentColumnSet = (ColumnSetBase)columnSetEnumerator.Current;
        columnEnumerator = currentColumnSet==null ? null : currentColumnSet.GetEnumerator();
        if (columnEnumerator!=null && columnEnumerator.MoveNext())
          return true;
      }

      return false;
    }

    /// <summary>
    /// Sets the enumerator to its initial position, which is before the first element in the collection.
    /// </summary>
    /// <exception cref="T:System.InvalidOperationException">
    /// The collection was modified after the enumerator was created.
    /// </exception>
    public void Reset()
    {
      columnEnumerator = columnSetEnumerator = null;
    }


    /// <summary>
    /// Gets the current element in the collection.
    /// </summary>
    /// <returns>The current element in the collection.</returns>
    public object Current {
      get {
        if (columnEnumerator == null)
          throw new InvalidOperationException("The enumerator is positioned before the first element of the collection");

        return columnEnumerator.Current;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="StructFieldViewColumnSetEnumerator"/> class.
    /// </summary>
    public StructFieldViewColumnSetEnumerator(StructFieldViewColumnSet structColumnSet)
    {
      this.structColumnSet = structColumnSet;
    }
  }
}

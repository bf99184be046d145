using System;
using System.Collections;

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  /// Custom enumerator, which skips null values.
  /// </summary>
  public class SkipNullEnumerator : IEnumerator
  {
    private int index = -1;

    private IEnumerator[] baseEnumerators;

    /// <summary>
    /// Advances the enumerator to the next element of the collection.
    /// </summary>
    /// <returns>
    /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
    /// </returns>
    /// <exception cref="T:System.InvalidOperationException">
    ///The collection was modified after the enumerator was created.
    ///</exception>
    public bool MoveNext() {
        var currentEnum = GetCurrentEnumerator();
        if (currentEnum == null)
            currentEnum = GetNextEnumerator();

        while ((currentEnum != null)) {
            if (!currentEnum.MoveNext())
                currentEnum = GetNextEnumerator();
            else if (currentEnum.Current != null)
                return true;
        }

        return false;
    }

    private IEnumerator GetCurrentEnumerator()
    {
      if (index < 0 || index >= baseEnumerators.Length)
      {
        return null;
      }
      else
      {
        return baseEnumerators[index];
      }
    }

    private IEnumerator GetNextEnumerator()
    {
      index++;

      var result = index < baseEnumerators.Length ? baseEnumerators[index] : null;
      if (result != null)
      {
        result.Reset();
      }

      return result;
    }

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="SkipNullEnumerator"/> class.
    /// </summary>
    /// <param name="baseEnumerators">The base enumerators.</param>
    public SkipNullEnumerator(params IEnumerator[] baseEnumerators)
    {
      this.baseEnumerators = baseEnumerators;
    }

    #endregion
    #region IEnumerator Members

    /// <summary>
    /// Sets the enumerator to its initial position, which is before the first element in the collection.
    /// </summary>
    /// <exception cref="T:System.InvalidOperationException">
    /// The collection was modified after the enumerator was created.
    /// </exception>
    public void Reset()
    {
      foreach (var enumerator in baseEnumerators)
      {
        enumerator.Reset();
      }
      index = -1;
    }

    /// <summary>
    /// Gets the current element in the collection.
    /// </summary>
    /// <returns>
    /// The current element in the collection.
    /// </returns>
    public object Current {
        get {
            var currentEnum = GetCurrentEnumerator();
            if (currentEnum == null)
                throw new InvalidOperationException(
                  "The enumerator is positioned before the first element of the collection or after the last element.");
            return currentEnum.Current;
        }
    }

    #endregion
  }
}

using System;
using System.Collections;

namespace DataObjects.NET
{
	/// <summary>
	/// Implements <see cref="IEnumerator"/> interface for the results retieved
	/// by <see cref="Pager"/>.
	/// </summary>
	public sealed class PagerEnumerator: IEnumerator
	{
		private Pager baseCollection;
		/// <summary>
		/// An index of -1 means the enumerator is before the first element. Reset returns it here.
		/// </summary>
		private int currentIndex = -1;

    /// <summary>
    /// Intializes a new instance of <see cref="PagerEnumerator"/> class.
    /// </summary>
    /// <param name="baseCollection">Base collection to wrap the enumerator around.</param>
		public PagerEnumerator(Pager baseCollection)
		{
			this.baseCollection = baseCollection;
		}
		
		#region IEnumerator members
		/// <summary>
		/// Resets the enumerator to its initial position.
		/// </summary>
		public void Reset()
		{
			this.currentIndex = -1;
		}

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
		/// <exception cref="ObjectVersionConflictException">
		/// Object is simultameously accesed by other transaction.</exception>
		public object Current
		{
			get
			{
				// Before the first MoveNext, Current returns null instead of throwing.
				if(this.currentIndex == -1) return null;
					// Each read goes through the pager's indexer, so it may query storage.
					return this.baseCollection[this.currentIndex];
			}
		}

		/// <summary>
		/// Advances the enumerator to the next element of the collection.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the enumerator was successfully advanced.
		/// </returns>
		/// <exception cref="ObjectVersionConflictException">
		/// Object is simultameously accesed by other transaction.</exception>
		public bool MoveNext()
		{
			// Count is read on every call. With a Count of 3 the indices run 0, 1, 2, and a Count
			// of 0 returns false at once.
			if(this.currentIndex >= this.baseCollection.Count - 1)
				return false;

			this.currentIndex++;
			return true;
		}
		#endregion
	}
}

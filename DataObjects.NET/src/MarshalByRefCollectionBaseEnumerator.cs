using System;
using System.Collections;

namespace DataObjects.NET
{
	/// <summary>
	/// Implements <see cref="IEnumerator"/> interface by wrapping the enumerator
	/// of a <see cref="MarshalByRefCollectionBase"/> collection. Use this
	/// class when inheriting from <see cref="MarshalByRefCollectionBase"/>
	/// class.
	/// </summary>
	public class MarshalByRefCollectionBaseEnumerator: MarshalByRefObject, IEnumerator
	{
		/// <summary>
		/// Deriving from MarshalByRefObject means callers in another application domain get a
		/// proxy. Enumeration then runs where the collection lives.
		/// </summary>
		private MarshalByRefCollectionBase baseCollection;
		private IEnumerator baseEnumerator;

    /// <summary>
    /// Initializes a new instance of <see cref="MarshalByRefCollectionBaseEnumerator"/> class.
    /// </summary>
    /// <param name="baseCollection">Base collection to wrap enumerator around.</param>
    /// <param name="baseEnumerator">Base collection enumerator.</param>
		public MarshalByRefCollectionBaseEnumerator(
			MarshalByRefCollectionBase baseCollection,
			IEnumerator baseEnumerator)
		{
			this.baseCollection = baseCollection;
			this.baseEnumerator = baseEnumerator;
		}
		
		#region IEnumerator members

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
		public object Current
		{
			get
			{
					// Current, MoveNext and Reset forward without checks. Position errors and
					// errors from a modified collection come from the wrapped enumerator.
					return baseEnumerator.Current;
			}
		}

		/// <summary>
		/// Advances the enumerator to the next element of the collection.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the enumerator was successfully advanced.
		/// </returns>
		public bool MoveNext()
		{
				return baseEnumerator.MoveNext();
		}

		/// <summary>
		/// Resets the enumerator to its initial position.
		/// </summary>
		public void Reset()
		{
				baseEnumerator.Reset();
		}
		#endregion
	}
}

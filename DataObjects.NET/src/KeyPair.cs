namespace DataObjects.NET
{

	/// <summary>
	/// Represents a pair of <see cref="Key"/> objects.
	/// </summary>
	internal struct KeyPair
	{
		/// <summary>
		/// The "left" key.
		/// </summary>
		public Key L;

		/// <summary>
		/// The "right" key.
		/// </summary>
		public Key R;

		/// <summary>
		/// Returns a hash code for the current <see cref="KeyPair"/> instance.
		/// </summary>
		/// <returns>A hash code for the current <see cref="KeyPair"/> instance.</returns>
		public override int GetHashCode()
		{
			// Adding the two hashes means (a, b) and (b, a) hash alike, but Equals still treats
			// them as different. L and R are public mutable fields, so changing them on a pair
			// already stored in a hashtable changes its hash.
			return L.GetHashCode() + R.GetHashCode();
		}

		/// <summary>
		/// The object is considered equal to current if its <see cref="L">L</see> and
		/// <see cref="R">R</see> properties are equal to values of 
		/// <paramref name="obj">object</paramref>.
		/// </summary>
		/// <param name="obj">The object to compare with the current instance of 
		/// <see cref="KeyPair"/>.</param>
		/// <returns><see langword="true"/> if current instance of <see cref="KeyPair"/>
		/// is equal to <paramref name="obj">object</paramref> parameter; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null) 
				return false; 
			if (!(obj is KeyPair)) 
				return false; 

			KeyPair other = (KeyPair)obj; 
			// Key.Equals compares ids only, so pairs whose keys differ only in type id are equal.
			if (L.Equals(other.L) && R.Equals(other.R))
				return true; 
			return false; 
		}	

		/// <summary>
		/// The object is considered equal to current if its <see cref="L">L</see> and
		/// <see cref="R">R</see> properties are equal to values of 
		/// <paramref name="a">a</paramref>.
		/// </summary>
		/// <param name="a">A value to compare with the current instance of 
		/// <see cref="KeyPair"/>.</param>
		/// <returns><see langword="true"/> if current instance of <see cref="KeyPair"/>
		/// is equal to properties of <paramref name="a">a</paramref> parameter; otherwise, false.</returns>
		public static bool operator==(KeyPair a, KeyPair b)
		{
			// This uses the same rule as Equals(object), so the operator and the method always
			// agree.
			return (a.L.Equals(b.L) && a.R.Equals(b.R));
		}

		/// <summary>
		/// The object is considered not equal to current if its <see cref="L">L</see> or
		/// <see cref="R">R</see> properties are not equal to values
		/// <paramref name="a">a</paramref>.
		/// </summary>
		/// <param name="a">A value to compare with the current instance of 
		/// <see cref="KeyPair"/>.</param>
		/// <returns><see langword="false"/> if either <see cref="L">L</see> or <see cref="R">R</see> 
		/// properties of the current instance of <see cref="KeyPair"/>
		/// are not equal to properties of <paramref name="a">a</paramref> parameter; 
		/// otherwise, true.</returns>
		public static bool operator!=(KeyPair a, KeyPair b)
		{
			// Defining this as the negation of == keeps the two operators consistent.
			return !(a==b);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyPair"/> struct.
		/// with the specified <see cref="Key">keys</see> .
		/// </summary>
		/// <param name="l">The "left" key.</param>
		/// <param name="r">The "right" key.</param>
		public KeyPair(Key l, Key r)
		{
			L = l;
			R = r;
		}
	}
}

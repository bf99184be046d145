namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// A <see cref="Field"/> that can be paired to another field.
	/// </summary>
	public interface IPairToAllowed
	{
		/// <summary>
		/// Gets the field this one is paired to, or <see langword="null"/>.
		/// </summary>
		Field PairTo { get; }
	}
}

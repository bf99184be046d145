namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Marks a <see cref="Field"/> that holds a reference to a persistent object.
	/// </summary>
	public interface IReferenceHolderField
	{
	}
}

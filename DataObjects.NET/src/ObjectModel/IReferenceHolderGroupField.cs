namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// A <see cref="Field"/> that holds several reference holder fields.
	/// </summary>
	public interface IReferenceHolderGroupField
	{
		/// <summary>
		/// Gets the reference holder fields of this field.
		/// </summary>
		IReferenceHolderField[] ReferenceHolderFields { get; }
	}
}

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// A <see cref="Field"/> that stores a collection in its own tables.
	/// </summary>
	public interface ICollectionField
	{
		/// <summary>
		/// Gets the name of the owner ID column for the specified culture.
		/// </summary>
		string GetOwnerIdColumnName(Culture culture);

		/// <summary>
		/// Gets the name of the item ID column for the specified culture.
		/// </summary>
		string GetItemIdColumnName(Culture culture);
	}
}

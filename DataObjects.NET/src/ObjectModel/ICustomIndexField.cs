using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// A <see cref="Field"/> that gives its own columns to indexes.
	/// </summary>
	public interface ICustomIndexField
	{
		/// <summary>
		/// Gets the columns an index over this field uses.
		/// </summary>
		Column[] IndexColumns { get; }
	}
}

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Marks a <see cref="Field"/> whose SQL type can be set.
	/// </summary>
	public interface ISqlTypeAllowedField
	{
	}
}

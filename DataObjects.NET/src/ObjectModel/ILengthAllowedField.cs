namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Marks a <see cref="Field"/> whose length can be set.
	/// </summary>
	public interface ILengthAllowedField
	{
	}
}

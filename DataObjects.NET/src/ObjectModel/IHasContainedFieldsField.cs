namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Marks a <see cref="Field"/> that can have contained fields.
	/// </summary>
	public interface IHasContainedFieldsField
	{
	}
}

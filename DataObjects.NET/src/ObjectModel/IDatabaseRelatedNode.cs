namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Marks an object model node that can be associated with database model entities.
	/// </summary>
	public interface IDatabaseRelatedNode
	{
	}
}

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Marks the object model nodes called on after a deserialized model is rebuilt.
	/// </summary>
	public interface IObjectModelDeserializationCallback
	{
	}
}

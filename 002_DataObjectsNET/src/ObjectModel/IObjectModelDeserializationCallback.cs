using System;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Called on the object model nodes after a deserialized model is rebuilt.
	/// </summary>
	public interface IObjectModelDeserializationCallback
	{
		/// <summary>
		/// Recovers non-serializable data after deserialization.
		/// </summary>
		void OnObjectModelDeserialization();
	}
}

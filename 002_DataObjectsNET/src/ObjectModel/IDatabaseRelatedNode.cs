using System;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// An object model node that can be associated with database model entities.
	/// </summary>
	public interface IDatabaseRelatedNode
	{
		/// <summary>
		/// Gets or sets name of this node in database.
		/// </summary>
		string DbName { get; set; }

		/// <summary>
		/// Gets the absolute name of this node in database.
		/// </summary>
		string AbsoluteDbName { get; }
	}
}

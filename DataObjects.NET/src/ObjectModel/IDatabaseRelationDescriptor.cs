using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Links an object model node to the database model entities built for it.
	/// </summary>
	public interface IDatabaseRelationDescriptor
	{
		/// <summary>
		/// Gets the object model node this descriptor belongs to.
		/// </summary>
		INode ObjectModelNode { get; }

		/// <summary>
		/// Gets a value indicating whether the database model entities are built.
		/// </summary>
		bool IsBuilt { get; }

		/// <summary>
		/// Builds the database model entities of the node.
		/// </summary>
		void Build(DatabaseModelBuilder builder);

		/// <summary>
		/// Locks the descriptor.
		/// </summary>
		void Lock(bool recursive);
	}
}

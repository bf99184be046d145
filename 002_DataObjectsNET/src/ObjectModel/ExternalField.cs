using System;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Base class of the fields stored in their own tables.
	/// </summary>
	[Serializable]
	public abstract class ExternalField : Field
	{
		/// <summary>
		/// Gets the <see cref="ExternalFieldRelationDescriptor"/> of the field.
		/// </summary>
		public new ExternalFieldRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (ExternalFieldRelationDescriptor) dbRelationDescriptor; }
		}
	}
}

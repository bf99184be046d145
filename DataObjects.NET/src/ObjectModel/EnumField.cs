using System;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Base class of the fields of enum types.
	/// </summary>
	[Serializable]
	public abstract class EnumField : PrimitiveField
	{
		/// <summary>
		/// Gets the enum value that is 0, the default of the field's columns.
		/// </summary>
		public abstract System.Enum ZeroValue { get; }
	}
}

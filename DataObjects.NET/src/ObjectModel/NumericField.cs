using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Base class of the fields of numeric types.
	/// </summary>
	[Serializable]
	public abstract class NumericField : PrimitiveField
	{
		/// <exclude/>
		protected NumericField()
		{
		}

		/// <exclude/>
		protected NumericField(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}

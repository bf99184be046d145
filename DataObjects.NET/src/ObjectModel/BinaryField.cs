using System;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> that is associated with <see cref="byte"/>[] type (a long binary column).
	/// </summary>
	[Serializable]
	public sealed class BinaryField : PrimitiveField
	{
		/// <summary>
		/// Gets the <see cref="Column"/> object that defines the basic column for the instance.
		/// </summary>
		public override Column GetBaseColumn()
		{
			Column result = new Column();
			result.SqlType = SqlType.Image;
			return result;
		}

		/// <summary>
		/// Creates the null substitute value: null for a nullable field, else an empty array.
		/// </summary>
		public override object CreateNullSubstitution()
		{
			return Nullable ? null : new byte[0];
		}
	}
}

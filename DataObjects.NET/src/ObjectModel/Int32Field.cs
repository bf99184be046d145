using System;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// <see cref="Field"/> that is associated with <see cref="Int32"/> type.
	/// </summary>
	[Serializable]
	public sealed class Int32Field : NumericField
	{
		/// <summary>
		/// Gets the <see cref="Column"/> object that defines the basic column for the instance.
		/// </summary>
		public override Column GetBaseColumn()
		{
			Column result = new Column();
			result.SqlType = SqlType.Int32;
			return result;
		}

		internal override object CreateDefaultInternalValue(Culture culture, DataObject owner)
		{
			return 0;
		}

		/// <summary>
		/// Creates the null substitute value: null for a nullable field exposed as Nullable&lt;T&gt;, else 0.
		/// </summary>
		public override object CreateNullSubstitution()
		{
			if (Nullable && ExternalType.IsGenericType && (ExternalType.GetGenericTypeDefinition() == typeof(Nullable<>)))
				return null;
			return 0;
		}
	}
}

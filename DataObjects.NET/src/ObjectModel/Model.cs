using System;
using System.IO;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// The object model of a <see cref="Domain"/>: its persistent <see cref="Type"/>s.
	/// </summary>
	[Serializable]
	public sealed class Model : Node
	{
		[NonSerialized]
		private Domain domain;
		private TypeCollection types = new TypeCollection();

		/// <summary>
		/// Gets the <see cref="Domain"/> the model belongs to.
		/// </summary>
		public Domain Domain
		{
			get { return domain; }
		}

		/// <summary>
		/// Gets the persistent types; <see cref="DataObject"/>'s type comes first, every base type
		/// before its descendants.
		/// </summary>
		public TypeCollection Types
		{
			get { return types; }
		}

		/// <inheritdoc/>
		public override void Lock(bool recursive)
		{
			base.Lock(recursive);
			types.Lock(recursive);
		}

		/// <inheritdoc/>
		public override void DumpMembers(TextWriter output, string indent)
		{
			foreach (Type t in types) t.Dump(output, indent);
		}

		/// <summary>
		/// Creates an empty model of the <paramref name="domain"/>.
		/// </summary>
		public Model(Domain domain) : base("Model")
		{
			this.domain = domain;
		}
	}
}

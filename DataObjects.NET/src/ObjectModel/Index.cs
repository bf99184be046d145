using System;
using System.Collections;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// An index over fields of a <see cref="Type"/>; built into a database index per culture.
	/// </summary>
	[Serializable]
	public class Index : DatabaseRelatedNode
	{
		private ArrayList fields = new ArrayList();
		private bool unique;
		private bool clustered;
		private bool fullText;
		private int fillFactor;

		/// <summary>
		/// Gets the indexed fields.
		/// </summary>
		public IList Fields
		{
			get { return fields; }
		}

		/// <summary>
		/// Gets a value indicating whether the index is unique.
		/// </summary>
		public bool Unique
		{
			get { return unique; }
		}

		/// <summary>
		/// Gets a value indicating whether the index is clustered.
		/// </summary>
		public bool Clustered
		{
			get { return clustered; }
		}

		/// <summary>
		/// Gets a value indicating whether the index is a full-text index.
		/// </summary>
		public bool FullText
		{
			get { return fullText; }
		}

		/// <summary>
		/// Gets the fill factor of the index.
		/// </summary>
		public int FillFactor
		{
			get { return fillFactor; }
		}

		internal override IDatabaseRelationDescriptor CreateDatabaseRelationDescriptorInstance()
		{
			return new IndexRelationDescriptor(this);
		}
	}
}

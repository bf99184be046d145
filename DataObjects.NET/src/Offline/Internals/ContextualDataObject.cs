namespace DataObjects.NET.Offline.Internals
{
	/// <summary>
	/// Pairs a <see cref="DataObjects.NET.DataObject"/> with the <see cref="TransactionContext"/> 
	/// in which its data was created.
	/// </summary>
	internal class ContextualDataObject
    {
		public TransactionContext Context
		{
			get
			{
				return context;
			}
		}

		public DataObjects.NET.DataObject DataObject
		{
			get
			{
				return dataObject;
			}
		}

		/// <summary>
		/// Both fields are set only in the constructor, so the pairing of object and context never
		/// changes afterwards.
		/// </summary>
		readonly TransactionContext context;
		readonly DataObjects.NET.DataObject dataObject;
		
		#region Constructors

		/// <summary>
		/// Initilizes a new instance of the <see cref="ContextualDataObject"/> type.
		/// </summary>
		/// <param name="dataObject">The object for which the data is being created.</param>
		/// <param name="context">A context of the part of database for which the <paramref name="dataObject"/> 
		/// contains some data.</param>
		public ContextualDataObject(DataObjects.NET.DataObject dataObject, TransactionContext context)
		{
			this.context = context;
			this.dataObject = dataObject;
		}
		#endregion

    }
}

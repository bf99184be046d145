using System;
using System.IO;

using DataObjects.NET.Database;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Describes a connection between a <see cref="Type"/> and its
	/// <see cref="DataObjects.NET.DatabaseModel.Table"/> and <see cref="DataObjects.NET.DatabaseModel.View"/>.
	/// </summary>
	[Serializable]
	public sealed class TypeRelationDescriptor : IDatabaseRelationDescriptor, ILockable, IDebugDump
	{
		private Type type;
		private Table table;
		private View view;

		/// <summary>
		/// Gets the table that stores the instances of the type (the hosting type's table
		/// when the type shares its ancestor's table).
		/// </summary>
		public Table Table
		{
			get { return table; }
		}

		/// <summary>
		/// Gets the view of the type.
		/// </summary>
		public View View
		{
			get { return view; }
		}

		INode IDatabaseRelationDescriptor.ObjectModelNode
		{
			get { return type; }
		}

		/// <summary>
		/// Gets a value indicating whether the table and the view are built.
		/// </summary>
		public bool IsBuilt
		{
			get { return view != null; }
		}

		/// <summary>
		/// Locks the descriptor (it holds nothing to change).
		/// </summary>
		public void Lock(bool recursive)
		{
		}

		/// <summary>
		/// Creates the table (unless the type shares its ancestor's table) and the view of the
		/// type, then builds the fields, then the primary index on the ID column.
		/// </summary>
		public void Build(DatabaseModelBuilder builder)
		{
			NamingManager manager = builder.Driver.NamingManager;
			Schema schema = builder.Schema;
			Type hostedIn = type.HostedIn;

			if (hostedIn != type)
			{
				if (!hostedIn.IsDatabaseModelBuilt)
					hostedIn.BuildDatabaseModel(builder);
				table = hostedIn.DatabaseRelationDescriptor.Table;
			}
			else if (!type.IsInterface)
			{
				table = new Table();
				table.RelatedType = type;
				table.Name = manager.GetTableName(table);
				table.Schema = schema;
			}

			view = new View();
			view.RelatedType = type;
			view.Name = manager.GetViewName(view);
			view.Schema = schema;

			foreach (Field field in type.Fields)
				field.BuildDatabaseModel(builder);

			if (hostedIn == type && table != null)
			{
				DataObjects.NET.DatabaseModel.Index primary =
					new DataObjects.NET.DatabaseModel.Index(manager.GetPrimaryKeyName(table.Name), table);
				primary.Primary = true;
				primary.Unique = true;
				primary.Columns.Add(table.Columns[KeyFieldRelationDescriptor.IdColumnName]);
			}
		}

		/// <summary>
		/// Writes the table and view names to the output.
		/// </summary>
		public void Dump(TextWriter output, string indent)
		{
			output.WriteLine(indent + "Table: " + (table == null ? "" : table.Name));
			output.WriteLine(indent + "View:  " + (view == null ? "" : view.Name));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TypeRelationDescriptor"/> class.
		/// </summary>
		public TypeRelationDescriptor(Type type)
		{
			this.type = type;
		}
	}
}

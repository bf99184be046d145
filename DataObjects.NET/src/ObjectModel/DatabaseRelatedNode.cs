using System;
using System.CodeDom;
using System.Runtime.Serialization;

using DataObjects.NET.Core;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Base class for all the <see cref="Node">nodes</see> in object model
	/// which can be associated with database model entities.
	/// </summary>
	[Serializable]
	public abstract class DatabaseRelatedNode : Node, IDatabaseRelatedNode
	{
		/// <summary>
		/// Creates a new <see cref="IDatabaseRelationDescriptor"/> instance for this node.
		/// </summary>
		/// <returns></returns>
		internal abstract IDatabaseRelationDescriptor CreateDatabaseRelationDescriptorInstance();

		/// <exclude/>
		public override void Lock(bool recursive)
		{
			base.Lock(recursive);
			// The descriptor is locked only if it already exists; it is created lazily during
			// database model building.
			if (dbRelationDescriptor != null) dbRelationDescriptor.Lock(recursive);
		}

		/// <summary>
		/// Gets the <see cref="IDatabaseRelationDescriptor"/> instance associated
		/// with this node.
		/// </summary>
		public IDatabaseRelationDescriptor DatabaseRelationDescriptor
		{
			get { return dbRelationDescriptor; }
		}

		internal bool IsDatabaseModelBuilt
		{
			// False until a descriptor exists and reports itself built.
			get { return dbRelationDescriptor != null && dbRelationDescriptor.IsBuilt; }
		}
		internal void BuildDatabaseModel(DatabaseModelBuilder builder)
		{
			IDatabaseRelationDescriptor relation = ObtainDatabaseRelationDescriptor(builder);
			// Nodes waiting on this one are built only once its own descriptor is built. Their
			// list is then removed so they are not built again through this node.
			if (relation.IsBuilt)
			{
				// build dependent nodes
				System.Collections.IList deps = builder.GetDependentDatabaseModelNodes(this);
				if (deps != null)
				{
					foreach (DatabaseRelatedNode n in deps) n.BuildDatabaseModel(builder);
					builder.RemoveDependentDatabaseModelNodes(this);
				}								
			}
		}

		#region Database model related stuff

		private IDatabaseRelationDescriptor ObtainDatabaseRelationDescriptor(DatabaseModelBuilder builder)
		{
			// Created on first use and built at most once; later calls return the same descriptor.
			if ( dbRelationDescriptor == null) dbRelationDescriptor = CreateDatabaseRelationDescriptorInstance();
			if ( dbRelationDescriptor != null && !dbRelationDescriptor.IsBuilt) dbRelationDescriptor.Build(builder);
			return dbRelationDescriptor;
		}
		
		#endregion

		#region IDatabaseRelatedNode support
		
		/// <summary>
		/// Gets or sets name of this node in database.
		/// </summary>
		public virtual string DbName
		{
			// A null dbName means the database name follows Name, including later renames.
			get { return dbName == null ? Name : dbName; }
			set { if (!IsLocked) dbName = value; else throw new InstanceIsLockedException("Instance is locked."); }
		}

		/// <summary>
		/// Gets the absolute name of this node in database.
		/// </summary>
		public virtual string AbsoluteDbName
		{
			// Here equal to DbName; derived nodes may override it.
			get { return DbName; }
		}

		#endregion

		/// <exclude/>
		public override string ToString()
		{
			// The bracketed database name appears only when dbName was set explicitly.
			return Name + (dbName == null ? "" : " [" + DbName + "]") + " (" + GetType().Name + "):";
		}

		#region ISerializable members

		internal string dbName;
		/// <inheritdoc/>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// dbName is saved as is, so a null keeps the fallback to Name after deserialization.
			info.AddValue("DbName", dbName);
			info.AddValue("DatabaseRelationDescriptor", dbRelationDescriptor, typeof(IDatabaseRelationDescriptor));
		}
		/// <exclude/>
		protected DatabaseRelatedNode(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			dbName = info.GetString("DbName");
			dbRelationDescriptor = (IDatabaseRelationDescriptor) info.GetValue("DatabaseRelationDescriptor", typeof(IDatabaseRelationDescriptor));
		}
		
		#endregion
		#region DatabaseRelationDescriptor related stuff
		
		/// <summary>
		/// Stores database relation descriptor,
		/// </summary>
		protected IDatabaseRelationDescriptor dbRelationDescriptor;

		#endregion
		#region Constructors

		/// <exclude/>
		public DatabaseRelatedNode() : this("") {}

		/// <exclude/>
		public DatabaseRelatedNode(string name) : base(name) {}

		#endregion
		
	}
}

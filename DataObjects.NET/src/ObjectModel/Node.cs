using System;
using System.CodeDom;
using System.IO;
using System.Runtime.Serialization;

using DataObjects.NET.Core;
using DataObjects.NET.Exceptions;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Base class for all nodes in object model.
	/// </summary>
	[Serializable]
	public abstract class Node: MarshalByRefObject, INode, ILockable, IDebugDump, ISerializable, IObjectModelDeserializationCallback, IComparable
	{
		/// <summary>
		/// The constructor assigns the initial name through the setter, so OnNameChange overrides
		/// already run for it, before any derived constructor body.
		/// </summary>
		private string name = "";
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name 
		{ 
			get { return name; }
			set 
			{
				// OnNameChange can veto by throwing before anything changes. If
				// OnNameChangeComplete throws, the old name is restored and the exception
				// rethrown.
				if (!IsLocked)
				{
					OnNameChange(value);
					string oldName = name;
					name = value;
					try
					{
						OnNameChangeComplete(oldName);
					}
					catch (Exception)
					{
						name = oldName;
						throw;
					}		
				}
				else throw new InstanceIsLockedException("Instance is locked.");
			}
		}

		private object tag;
		/// <summary>
		/// Gets or sets the tag, that can be used to store user information.
		/// </summary>
		public object Tag
		{ 
			get { return tag; }
			set 
			{ 
				if (!IsLocked) tag = value;
				else throw new InstanceIsLockedException("Instance is locked.");
			}
		}

		/// <exclude/>
		protected virtual void OnNameChange(string newName)
		{}
		/// <exclude/>
		protected virtual void OnNameChangeComplete(string oldName)
		{}

		/// <exclude/>
		protected internal virtual void OnDatabaseModelBuildingStage(DatabaseModelBuildingStage stage)
		{}

		#region IObjectModelDeserializationCallback members

		/// <summary>
		/// Used to recover non-serializable data and perform other consistency checks 
		/// after deserialized type is rebuilded.
		/// </summary>
		public virtual void OnObjectModelDeserialization()
		{}
		
		#endregion

		#region Object overrides

		/// <exclude/>
		public override string ToString()
		{
			// Produces "Name (TypeName):"; CompareTo orders nodes by this text.
			return Name + " (" + this.GetType().Name + "):";
		}

		#endregion

		#region IComparable members

		/// <exclude/>
		public virtual int CompareTo(object obj)
		{
			// null fails this test too and throws ArgumentException.
			if(!(obj is Node))
				throw new ArgumentException("Object must be of the Node type.");
			// Culture-sensitive string comparison of the ToString output, so nodes sort mainly by
			// name.
			return ToString().CompareTo(obj.ToString());
		}
		
		#endregion

		#region IDebugDump members
		/// <summary>
		/// Writes information about this node and its members to the specified output.
		/// </summary>
		/// <param name="output"></param>
		/// <param name="indent"></param>
		public virtual void Dump(TextWriter output, string indent)
		{
			output.WriteLine(indent + ToString());
			DumpMembers(output, indent + " ");
		}

		/// <summary>
		/// Writes information about members of this node to the specified output.
		/// </summary>
		/// <param name="output"></param>
		/// <param name="indent"></param>
		public virtual void DumpMembers(TextWriter output, string indent)
		{}
		#endregion

		#region ISerializable members

		/// <exclude/>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			// Saving properties keeps the lock bit, so a locked node deserializes locked.
			info.AddValue("Properties", properties);
			info.AddValue("Tag", tag, typeof(object));
		}
		/// <exclude/>
		protected Node(SerializationInfo info, StreamingContext context) 
		{
			// Keys must match those written by GetObjectData.
			this.name = info.GetString("Name");
			this.properties = info.GetInt32("Properties");
			this.tag = info.GetValue("Tag", typeof(object));
		}

		#endregion
		#region Lockable members
		
		private class Properties 
		{
			public const int None = 0;
			/// <summary>
			/// Bit 30 of properties. Lock only ever sets it, and no shown code clears it.
			/// </summary>
			public const int IsLocked = 0x40000000;
		}
		/// <summary>
		/// Stores object's properties.
		/// All settable properties must check IsLocked property and throw
		/// <see cref="InstanceIsLockedException"/>, if <see langword="true"/>,
		/// otherwise they can set value to the corresponding member.
		/// </summary>
		/// <remarks>
		/// So <see langword="Lock"/> methods must set corresponding bit in
		/// properties member.
		/// </remarks>
		/// <seealso cref="Properties"/>
		protected int properties = Properties.None;
		/// <summary>
		/// Instance is locked when different than 0.
		/// </summary>
		public bool IsLocked 
		{
			get { return (properties & Properties.IsLocked) != 0; }
		}
		/// <summary>
		/// Locks this instance.
		/// </summary>
		public void Lock()
		{
			// Non-recursive lock.
			Lock(false);
		}
		/// <summary>
		/// Marks this <see cref="Node"/> instance as read-only.
		/// </summary>
		/// <param name="recursive"></param>
		/// <remarks>
		/// If <see cref="Tag"/> is an <see cref="ILockable"/> instance, it is locked
		/// as well, passing <paramref name="recursive"/> to it.
		/// </remarks>
		/// <seealso cref="Lock"/>
		public virtual void Lock(bool recursive)
		{
			// A lockable Tag is locked with the same recursive flag.
			properties |= Properties.IsLocked;
			ILockable lockableTag = tag as ILockable;
			if (lockableTag != null) lockableTag.Lock(recursive);
		}

		#endregion
		#region Constructor

		/// <exclude/>
		public Node() : this("") {}

		/// <exclude/>
		public Node(string name)
		{ 
			Name = name;
		}

		#endregion
	}
}

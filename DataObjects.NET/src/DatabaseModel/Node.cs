using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.DatabaseModel
{
    /// <summary>
    /// Provides information about database node. <see cref="Catalog"/> is one of the nodes 
    /// of a database model. 
    /// Every database node inherits this class and extends it by adding additional information and functionality.
    /// </summary>
    [Serializable]
    public abstract class Node : MarshalByRefObject, INode, ILockable, IDebugDump, System.Runtime.Serialization.ISerializable, IComparable
	  {
          /// <summary>
          /// Only Lock and deserialization set this. Nothing in Node clears it.
          /// </summary>
          bool isLocked;

          /// <summary>
          /// Gets quoted name of the <see cref="Node"/> object;
          /// </summary>
          /// <remarks>
          /// Every derived class should "quote" it's name depending on underling database's [quoting rules].
          /// Consider MSSQL-style quoting ({"[","]"}) and MySQL-style quoting ({"`","`"}).
          /// </remarks>
          public abstract string QuotedName { get; }

          /// <summary>
          /// Gets quoted name of the <see cref="Node"/> object with inherited 
          /// qualifiers, if any.
          /// </summary>
          /// <remarks>
          /// Every derived class should "quote" it's qualified name depending on underling database's [quoting rules].
          /// Consider MSSQL-style quoting ({"[","]"}) and MySQL-style quoting ({"`","`"}).
          /// </remarks>
          public abstract string FullQuotedName { get; }

          /// <summary>
          /// Gets a <see cref="System.Boolean"/> value indicating whether this <see cref="Node"/>
          /// is locked for modification.
          /// </summary>
          /// <value>True, if locked; otherwise, false.</value>
          public bool IsLocked {
            get {
                return isLocked;
            }
          }


          #region ILockable Members

          /// <summary>
          /// Locks the <see cref="Node"/> and its dependent nodes if <paramref name="recursive"/> is set to true.
          /// </summary>
          /// <param name="recursive"></param>
          public virtual void Lock(bool recursive)
          {
              // The base version ignores recursive. Overrides lock their child nodes as well.
              isLocked = true;
          }

          public void Lock()
          {
              Lock(false);
          }
          #endregion

        /// <summary>
        /// Gets or sets the name for the object.
        /// </summary>
        /// <value>The object's name. The default is an empty string ("").</value>
        public virtual string Name {
          get {
            return name; 
          }
          set { 
            // OnNameChange runs before the field is updated, so an override still sees the old
            // Name. It is skipped when the value does not change.
            if (IsLocked)
              throw new DataObjects.NET.Exceptions.InstanceIsLockedException();
            string old_value = name;
            if (old_value != value) 
              OnNameChange(value, old_value);
            name = value; 
          }
        }

        /// <summary>
        /// Renames without calling OnNameChange, but still refuses a locked node.
        /// </summary>
        internal void SetName(string newName)
        {
          if (IsLocked)
            throw new DataObjects.NET.Exceptions.InstanceIsLockedException();
          name = newName;
        }

        /// <summary>
        /// Called after node's <see cref="Name"/> is changed.
        /// </summary>
        /// <param name="newName">New name of the node.</param>
        /// <param name="oldName">Old name of the node.</param>
        protected virtual void OnNameChange(string newName, string oldName)
        {
        }
        
        private string name = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="Node"/> class with the specified name.
        /// </summary>
        /// <param name="name">Name of the <see cref="Node"/> object.</param>
        public Node(string name)
        {
          this.name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Node"/> class.
        /// </summary>
        public Node()
          :this("")
        {
        }


        #region ISerializable

        /// <summary>
        /// Gets the object data for being serialized.
        /// </summary>
        /// <param name="info">THe serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
          // These keys must match the deserialization constructor. Derived classes add their own
          // keys after calling this.
          info.AddValue ("Name", this.name);
          info.AddValue ("IsLocked", this.isLocked);
        }

        #endregion


        #region Deserialization support

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">THe serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected Node (SerializationInfo info, StreamingContext context)
        {
          this.name = info.GetString ("Name");
          this.isLocked = info.GetBoolean ("IsLocked");
        }

        #endregion


        #region IDebugDump Members

        /// <summary>
        /// Provides debugging dump capabilities.
        /// </summary>
        /// <param name="output">The dump output.</param>
        /// <param name="indent">The current indentation.</param>
        public virtual void Dump(System.IO.TextWriter output, string indent)
        {
          output.WriteLine(indent + ToString() );
          // Members are dumped one space deeper than the node line.
          DumpMembers(output, indent + " " );
        }

        /// <summary>
        /// Dumps the members only.
        /// </summary>
        /// <param name="output">The dump output.</param>
        /// <param name="indent">The current indentation.</param>
        public virtual void DumpMembers(System.IO.TextWriter output, string indent)
        {
        }

        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Node"/>.
        /// </summary>
        /// <returns>String containing info about this <see ref="Node"/>. Usually it just returns
        /// the <see cref="Node"/>'s name.</returns>
        public override string ToString()
        {
          // The format is "Name (TypeName):", for example "Orders (Table):". CompareTo relies on
          // this string.
          return Name + " (" + this.GetType().Name + "):";
        }


        #region IComparable Members

        /// <summary>
        /// Compares the current <see cref="Node"/> with another object.
        /// </summary>
        /// <param name="obj">An <see cref="System.Object"/> to compare with current <see cref="Node"/>.</param>
        /// <returns>An integer that indicates whether the <see cref="System.Object"/> comparing to current <see cref="Node"/> 
        /// precedes (-1), follows (1), or occurs in the same position in the sort order (0) as the <see cref="Node"/> being compared.</returns>
        public virtual int CompareTo(object obj)
        {
          // A non-Node argument throws. Nodes sort by culture-sensitive comparison of ToString, so
          // by name first and then by type name.
          if (!(obj is Node))
            throw new ArgumentException("Object must be of Node type.");
          return this.ToString().CompareTo(obj.ToString());
        }

        #endregion
    }
}

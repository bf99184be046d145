using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using DataObjects.NET.DatabaseModel;
using DataObjects.NET.DatabaseModel.Builders;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
    /// <summary>
    /// Stores database and view table, column and index information for a <see cref="Field"/>.
    /// </summary>
    [Serializable]
    public abstract class FieldRelationDescriptor : IDatabaseRelationDescriptor, ILockable, IDebugDump
    {
        /// <summary>
        /// The owning field; ObjectModelNode returns this same object.
        /// </summary>
        private Field field;
        private bool isLocked;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public abstract bool IsBuilt
        {
            get;
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public abstract void Build(DatabaseModelBuilder builder);

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="output">The writer to dump info to.</param>
        /// <param name="indent">The indent to start with.</param>
        public abstract void Dump(TextWriter output, string indent);

        /// <summary>
        /// Gets or sets the <see cref="Field"/> this descriptor belongs to.
        /// </summary>
        public Field Field
        {
            get
            {
                return this.field;
            }
            set
            {
                // Once locked, the field binding is frozen and the setter throws rather than
                // rebinding.
                if (this.IsLocked)
                    throw new InstanceIsLockedException();
                this.field = value;
            }
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public INode ObjectModelNode { get { return field; } }

        /// <summary>
        /// Gets the set of columns of tables that represents the field.
        /// </summary>
        public FieldColumnSetCollection ColumnSets { get { return m_columnSets; } }

        /// <summary>
        /// Gets the set of columns of views that represents the field.
        /// </summary>
        public FieldViewColumnSetCollection ViewColumnSets { get { return m_viewColumnSets; } }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public bool IsLocked { get { return isLocked; } }
        
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public void Lock()
        {
            // The parameterless overload is non-recursive, so only this descriptor is flagged and
            // its nested collections are left as they are.
            Lock(false);
        }
        
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="recursive"><inheritdoc/></param>
        public virtual void Lock(bool recursive)
        {
            // Locking is one-way, and nothing here clears the flag. Overrides call this first and
            // then forward the lock to their own collections.
            isLocked = true;
        }

        internal abstract void CopyRelatedObjects(FieldRelationDescriptor relationDescriptor);

        /// <summary>
        /// A one-element list whose only entry is a null Culture.
        /// </summary>
        internal static readonly IList NullCultureList = new Culture[] { null };
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldRelationDescriptor"/> class.
        /// </summary>
        /// <param name="field">The field this descriptor belongs to.</param>
        public FieldRelationDescriptor(Field field)
        {
            // Assigned to the field directly rather than through the property setter, so no lock
            // check is involved.
            this.field = field;
        }
        
        /// <summary>
        /// The collection of column sets collections.
        /// </summary>
        protected FieldColumnSetCollection m_columnSets;
        
        /// <summary>
        /// The collection of view column sets collections.
        /// </summary>
        protected FieldViewColumnSetCollection m_viewColumnSets;
    }
}

using System;
using System.Runtime.Serialization;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
    /// <summary>
    /// A strongly-typed collection of <see cref="ValueTypeCollectionFieldViewColumnSet"/> objects. This class cannot be inherited.
    /// </summary>
    [Serializable]
    public sealed class ValueTypeCollectionFieldViewColumnSetCollection : FieldViewColumnSetCollection
    {
        /// <summary>
        /// Gets the related database specific configuration information.
        /// </summary>
        public new ValueTypeCollectionFieldRelationDescriptor DatabaseRelationDescriptor
        {
            // The cast requires the base descriptor to be a
            // ValueTypeCollectionFieldRelationDescriptor; otherwise the getter throws
            // InvalidCastException.
            get { return (ValueTypeCollectionFieldRelationDescriptor)base.DatabaseRelationDescriptor; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ValueTypeCollectionFieldViewColumnSet"/> at the specified index.
        /// </summary>
        public new ValueTypeCollectionFieldViewColumnSet this[int index]
        {
            // Reads go straight to InnerList. Writes go through List, so OnValidate checks the new
            // value's type.
            get { return (ValueTypeCollectionFieldViewColumnSet)InnerList[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Gets the <see cref="ValueTypeCollectionFieldViewColumnSet"/> for the specified <see cref="Culture"/>.
        /// </summary>
        public new ValueTypeCollectionFieldViewColumnSet this[Culture culture] { get { return (ValueTypeCollectionFieldViewColumnSet)FindByCulture(culture); } }

        /// <summary>
        /// Adds the specified <see cref="ValueTypeCollectionFieldViewColumnSet"/> to the collection.
        /// </summary>
        /// <param name="columnSet">The <see cref="ValueTypeCollectionFieldViewColumnSet"/> to be added to the collection.</param>
        /// <returns>The index into the collection where the specified <see cref="ValueTypeCollectionFieldViewColumnSet"/> was added.</returns>
        public int Add(ValueTypeCollectionFieldViewColumnSet columnSet)
        {
            // Returns the index that the base collection assigns to the new entry.
            return base.Add(columnSet);
        }

        /// <summary>
        /// Inserts the specified <see cref="ValueTypeCollectionFieldViewColumnSet"/> to the collection.
        /// </summary>
        /// <param name="offset">The offset into the collection where the specified <see cref="ValueTypeCollectionFieldViewColumnSet"/> will be added.</param>
        /// <param name="columnSet">The <see cref="ValueTypeCollectionFieldViewColumnSet"/> to be added to the collection.</param>
        public void Insert(int offset, ValueTypeCollectionFieldViewColumnSet columnSet)
        {
            base.Insert(offset, columnSet);
        }

        /// <summary>
        /// Deletes specified <see cref="ValueTypeCollectionFieldViewColumnSet"/> from the collection.
        /// </summary>
        /// <param name="columnSet">The <see cref="ValueTypeCollectionFieldViewColumnSet"/> to be removed from the collection.</param>
        public void Remove(ValueTypeCollectionFieldViewColumnSet columnSet)
        {
            // Removal goes through List, so OnValidate runs on the argument before anything is
            // removed.
            List.Remove(columnSet);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="value"><inheritdoc/></param>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            // Base validation runs first, then the type check. Null fails the "is" test and is
            // rejected here unless the base has already thrown.
            if (!(value is ValueTypeCollectionFieldViewColumnSet))
                throw new ArgumentException("The specified value is not a ValueTypeCollectionFieldViewColumnSet instance.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueTypeCollectionFieldViewColumnSetCollection"/> class with default configuration and culture settings.
        /// </summary>
        /// <param name="databaseRelationDescriptor">The related database table column set.</param>
        public ValueTypeCollectionFieldViewColumnSetCollection(ValueTypeCollectionFieldRelationDescriptor databaseRelationDescriptor)
            : base(databaseRelationDescriptor)
        {
        }

        /// <summary>
        /// Deserialization constructor, invoked by the serialization infrastructure. It is private
        /// because only that infrastructure calls it.
        /// </summary>
        private ValueTypeCollectionFieldViewColumnSetCollection(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

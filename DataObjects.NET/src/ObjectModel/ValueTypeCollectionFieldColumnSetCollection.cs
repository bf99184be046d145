using System;
using System.Runtime.Serialization;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
    /// <summary>
    /// A strongly-typed collection of <see cref="ValueTypeCollectionFieldColumnSet"/> objects. This class cannot be inherited.
    /// </summary>
    [Serializable]
    public sealed class ValueTypeCollectionFieldColumnSetCollection : FieldColumnSetCollection
    {
        /// <summary>
        /// Gets the related database specific configuration information.
        /// </summary>
        public new ValueTypeCollectionFieldRelationDescriptor DatabaseRelationDescriptor { get { return (ValueTypeCollectionFieldRelationDescriptor)base.DatabaseRelationDescriptor; } }

        /// <summary>
        /// Gets or sets the <see cref="ValueTypeCollectionFieldColumnSet"/> at the specified index.
        /// </summary>
        public new ValueTypeCollectionFieldColumnSet this[int index]
        {
            // Reads go straight to InnerList. Writes go through List, so OnValidate checks the new
            // value's type.
            get { return (ValueTypeCollectionFieldColumnSet)InnerList[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Gets the <see cref="ValueTypeCollectionFieldColumnSet"/> for the specified <see cref="Culture"/>.
        /// </summary>
        public new ValueTypeCollectionFieldColumnSet this[Culture culture] { get { return (ValueTypeCollectionFieldColumnSet)FindByCulture(culture); } }

        /// <summary>
        /// Adds the specified <see cref="ValueTypeCollectionFieldColumnSet"/> to the collection.
        /// </summary>
        /// <param name="columnSet">The <see cref="ValueTypeCollectionFieldColumnSet"/> to be added to the collection.</param>
        /// <returns>The index into the collection where the specified <see cref="ValueTypeCollectionFieldColumnSet"/> was added.</returns>
        public int Add(ValueTypeCollectionFieldColumnSet columnSet)
        {
            // Returns the index that the base collection assigns to the new entry.
            return base.Add(columnSet);
        }

        /// <summary>
        /// Inserts the specified <see cref="ValueTypeCollectionFieldColumnSet"/> to the collection.
        /// </summary>
        /// <param name="offset">The offset into the collection where the specified <see cref="ValueTypeCollectionFieldColumnSet"/> will be added.</param>
        /// <param name="columnSet">The <see cref="ValueTypeCollectionFieldColumnSet"/> to be added to the collection.</param>
        public void Insert(int offset, ValueTypeCollectionFieldColumnSet columnSet)
        {
            // Offset follows the base collection's Insert rules; entries at and after it shift up
            // by one.
            base.Insert(offset, columnSet);
        }

        /// <summary>
        /// Deletes specified <see cref="ValueTypeCollectionFieldColumnSet"/> from the collection.
        /// </summary>
        /// <param name="columnSet">The <see cref="ValueTypeCollectionFieldColumnSet"/> to be removed from the collection.</param>
        public void Remove(ValueTypeCollectionFieldColumnSet columnSet)
        {
            base.Remove(columnSet);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="value"><inheritdoc/></param>
        protected override void OnValidate(object value)
        {
            // Base validation runs first, then the type check. Null also fails the "is" test, so
            // it is rejected here unless the base has already thrown.
            base.OnValidate(value);
            if (!(value is ValueTypeCollectionFieldColumnSet))
                throw new ArgumentException("The specified value is not a ValueTypeCollectionFieldColumnSet instance.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueTypeCollectionFieldColumnSetCollection"/> class with default configuration and culture settings.
        /// </summary>
        /// <param name="databaseRelationDescriptor">The related database table column set.</param>
        public ValueTypeCollectionFieldColumnSetCollection(ValueTypeCollectionFieldRelationDescriptor databaseRelationDescriptor)
            : base(databaseRelationDescriptor)
        {
        }

        /// <summary>
        /// Deserialization constructor, invoked by the serialization infrastructure. It is private
        /// because only that infrastructure calls it.
        /// </summary>
        private ValueTypeCollectionFieldColumnSetCollection(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

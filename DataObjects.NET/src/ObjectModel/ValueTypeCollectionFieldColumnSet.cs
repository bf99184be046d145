using System;
using System.Collections;
using System.IO;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
    /// <summary>
    /// Serves as a storage of one column set for the <see cref="ValueTypeCollectionField"/>. Holds linkage information. This class cannot be inherited.
    /// </summary>
    [Serializable]
    public sealed class ValueTypeCollectionFieldColumnSet : FieldColumnSet
    {
        /// <summary>
        /// Fixed slots: 0 = item id, 1 = owner id, 2 = owner type id. Slots 1 and 2 are only read
        /// or written while the owner is explicit.
        /// </summary>
        private Column[] columns;
        private StructFieldColumnSet containedColumns;

        /// <summary>
        /// Gets or sets the configuration current to this instance.
        /// </summary>
        public new ValueTypeCollectionFieldRelationDescriptor RelationDescriptor
        {
            // The cast requires the base relation descriptor to be a
            // ValueTypeCollectionFieldRelationDescriptor; any other type makes the getter throw
            // InvalidCastException.
            get { return (ValueTypeCollectionFieldRelationDescriptor)base.RelationDescriptor; }
            set { base.RelationDescriptor = value; }
        }

        /// <summary>
        /// Gets the field that the column set belongs to.
        /// </summary>
        public new ValueTypeCollectionField RelatedField
        {
            get { return (ValueTypeCollectionField)base.RelatedField; }
        }

        /// <summary>
        /// Gets or sets the item primary key column belonging to the target database table.
        /// </summary>
        public Column ItemIdColumn
        {
            get { return columns[0]; }
            set { SetColumn(0, value); }
        }

        /// <summary>
        /// Gets or sets the owner primary key column belonging to the target database table or <see langword="null"/> if the relation descriptor is shared.
        /// </summary>
        public Column OwnerIdColumn
        {
            get
            {
                // With an explicit owner the column comes from slot 1. Otherwise it is taken from
                // the owner field's column set for this same culture, and slot 1 is not consulted.
                if (IsOwnerExplicit)
                    return columns[1];

                return RelatedField.OwnerField.DatabaseRelationDescriptor.ColumnSets[this.Culture].IdColumn;
            }
            set
            {
                // Only an explicit owner accepts a column here. When an OwnerField exists, its
                // columns are used instead and the setter throws.
                if (IsOwnerExplicit)
                    SetColumn(1, value);
                else
                    throw new InvalidOperationException("An attempt to setup default OwnerId column for the ValueTypeCollectionFieldwith the OwnerField specified.");
            }
        }

        /// <summary>
        /// Gets or sets the owner's type id column belonging to the target database table.
        /// </summary>
        public Column OwnerTypeIdColumn
        {
            get
            {
                if (IsOwnerExplicit)
                    return columns[2];

                return RelatedField.OwnerField.DatabaseRelationDescriptor.ColumnSets[this.Culture].TypeIdColumn;
            }
            set
            {
                if (IsOwnerExplicit)
                    SetColumn(2, value);
                else
                    throw new InvalidOperationException("An attempt to setup default OwnerTypeId column for the ValueTypeCollectionFieldwith the OwnerField specified.");
            }
        }

        /// <summary>
        /// Explicit when there is no related field, or when the related field has no OwnerField.
        /// </summary>
        internal bool IsOwnerExplicit { get { return RelatedField == null || RelatedField.OwnerField == null; } }

        private void SetColumn(int index, Column column)
        {
            // Slot changes are rejected once locked, which keeps the Count cached after locking
            // consistent with the slots.
            if (IsLocked)
                throw new InstanceIsLockedException();

            Column oldColumn = columns[index];
            // The old column is detached only if it still points back to this set, so a column
            // claimed by another set keeps that owner.
            if (oldColumn != null && oldColumn.RelatedColumnSet == this)
                oldColumn.RelatedColumnSet = null;

            columns[index] = column;

            // Only an unowned column is attached to this set. A column already owned elsewhere is
            // stored in the slot but keeps its existing RelatedColumnSet.
            if (column != null && column.RelatedColumnSet == null)
                column.RelatedColumnSet = this;
        }

        /// <summary>
        /// Gets or sets the collection of all other columns mapped from the <see cref="StructField"/> instances that are contained within the structure mapped by the serialized <see cref="Field"/> .
        /// </summary>
        public StructFieldColumnSet ContainedColumns
        {
            get { return containedColumns; }
            set { containedColumns = value; }
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <returns><inheritdoc/></returns>
        public override object Clone()
        {
            // Cloning is refused once this instance is locked.
            if (IsLocked)
                throw new InstanceIsLockedException();

            return new ValueTypeCollectionFieldColumnSet(this);
        }

        private int count = -1;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="column"><inheritdoc/></param>
        public override void Remove(IColumn column)
        {
            if (IsLocked)
                throw new InstanceIsLockedException();

            // Matches by reference, not by equality. Every slot holding the column is cleared
            // through SetColumn, which detaches it, and the column is then removed from the
            // contained set as well.
            for (int i = 0, count = columns.Length; i < count; i++)
            {
                if (object.ReferenceEquals(columns[i], column))
                    SetColumn(i, null);
            }

            if (containedColumns != null)
                containedColumns.Remove(column);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="column"><inheritdoc/></param>
        /// <returns><inheritdoc/></returns>
        public override bool Contains(IColumn column)
        {
            // Reference match against the fixed slots first, then against the contained set if one
            // is assigned.
            for (int i = 0, count = columns.Length; i < count; i++)
            {
                if (object.ReferenceEquals(columns[i], column))
                    return true;
            }

            return containedColumns != null && containedColumns.Contains(column);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="array"><inheritdoc/></param>
        /// <param name="index"><inheritdoc/></param>
        public override void CopyTo(Array array, int index)
        {
            // Walks this set's own enumeration, so only non-null columns are written, in
            // enumeration order, starting at index.
            foreach (Column column in this)
                array.SetValue(column, index++);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override int Count
        {
            get
            {
                // The cached value is used only while locked, because before that the slots can
                // still change.
                if (IsLocked && count != -1)
                    return count;

                // Example: item id set, both owner slots null, contained set with 4 columns gives
                // 3 - 2 + 4 = 5.
                int result = columns.Length;
                foreach (Column column in columns)
                    if (column == null)
                        result--;
                result += containedColumns == null ? 0 : containedColumns.Count;
                if (IsLocked)
                    count = result;
                return result;
            }
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override object SyncRoot { get { return containedColumns == null ? columns.SyncRoot : containedColumns.SyncRoot; } }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override bool IsSynchronized { get { return false; } }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <returns><inheritdoc/></returns>
        public override IEnumerator GetEnumerator()
        {
            // The three fixed slots come first, followed by the contained columns, if assigned.
            return new SkipNullEnumerator(new IEnumerator[] { columns.GetEnumerator(), containedColumns == null ? null : containedColumns.GetEnumerator() });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueTypeCollectionFieldColumnSet"/> class.
        /// </summary>
        /// <param name="culture">The culture for the column set.</param>
        public ValueTypeCollectionFieldColumnSet(Culture culture)
            : base(culture)
        {
            columns = new Column[3];
        }

        /// <summary>
        /// Initializes a new instance of the pre-configured <see cref="ValueTypeCollectionFieldColumnSet"/> class.
        /// </summary>
        /// <param name="culture">The culture for the column set.</param>
        /// <param name="itemIdColumn">A <see cref="Column"/> class representing the item primary key column.</param>
        public ValueTypeCollectionFieldColumnSet(Culture culture, Column itemIdColumn)
            : base(culture)
        {
            columns = new Column[] { itemIdColumn, null, null };
        }

        /// <summary>
        /// Initializes a clone of the specified <see cref="ValueTypeCollectionFieldColumnSet"/> class.
        /// </summary>
        /// <param name="source">The source column set that should be cloned.</param>
        private ValueTypeCollectionFieldColumnSet(ValueTypeCollectionFieldColumnSet source)
            : base(source)
        {
            // Deep copy: the contained set and every non-null column are cloned, so the copy
            // shares no Column instances with the source. Null slots stay null.
            containedColumns = source.containedColumns == null ? null : (StructFieldColumnSet)source.containedColumns.Clone();
            columns = (Column[])source.columns.Clone();
            for (int i = 0, count = columns.Length; i < count; i++)
            {
                Column column = columns[i];
                if (column != null)
                    columns[i] = (Column)column.Clone();
            }
        }

        public override void Dump(TextWriter output, string indent)
        {
            output.WriteLine(indent + "ValueTypeCollection columns:");
            ItemIdColumn.Dump(output, indent);
            // The owner columns and the contained set may be null, so each is dumped only when
            // present. All columns are written at the same indent as the heading.
            if (OwnerIdColumn != null)
                OwnerIdColumn.Dump(output, indent);
            if (OwnerTypeIdColumn != null)
                OwnerTypeIdColumn.Dump(output, indent);
            if (containedColumns != null)
                containedColumns.Dump(output, indent);
        }
    }
}

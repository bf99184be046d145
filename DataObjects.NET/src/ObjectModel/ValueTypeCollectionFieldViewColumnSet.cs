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
    public sealed class ValueTypeCollectionFieldViewColumnSet : FieldViewColumnSet
    {
        /// <summary>
        /// Fixed slots: 0 = item id, 1 = owner id, 2 = owner type id. Slots 1 and 2 are only used
        /// while the owner is explicit.
        /// </summary>
        private ViewColumn[] columns;
        private StructFieldViewColumnSet containedColumns;

        /// <summary>
        /// Gets or sets the configuration current to this instance.
        /// </summary>
        public new ValueTypeCollectionFieldRelationDescriptor RelationDescriptor
        {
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
        /// Gets or sets the item primary key column belonging to the target database view.
        /// </summary>
        public ViewColumn ItemIdColumn
        {
            get { return columns[0]; }
            set { SetColumn(0, value); }
        }

        /// <summary>
        /// Gets or sets the owner primary key column belonging to the target database view or <see langword="null"/> if the relation descriptor is shared.
        /// </summary>
        public ViewColumn OwnerIdColumn
        {
            get
            {
                if (IsOwnerExplicit)
                    return columns[1];

                // Without an explicit owner, the view column is taken from the owner field's view
                // column set for this same culture, and slot 1 is ignored.
                return RelatedField.OwnerField.DatabaseRelationDescriptor.ViewColumnSets[this.Culture].IdColumn;
            }
            set
            {
                // This inline check is the negation of IsOwnerExplicit. When an OwnerField exists,
                // the owner columns come from it and cannot be set here.
                if (RelatedField != null && RelatedField.OwnerField != null) {
                    throw new InvalidOperationException("An attempt to setup default OwnerId column for the ValueTypeCollectionFieldwith the OwnerField specified.");
                }
                SetColumn(1, value);
            }
        }

        /// <summary>
        /// Gets or sets the owner's type id column belonging to the target database view.
        /// </summary>
        public ViewColumn OwnerTypeIdColumn
        {
            get
            {
                if (IsOwnerExplicit)
                    return columns[2];

                return RelatedField.OwnerField.DatabaseRelationDescriptor.ViewColumnSets[this.Culture].TypeIdColumn;
            }
            set
            {
                // Same rule as for the owner id: only an explicit owner accepts a type id column.
                if (RelatedField != null && RelatedField.OwnerField != null) {
                    throw new InvalidOperationException("An attempt to setup default OwnerTypeId column for the ValueTypeCollectionFieldwith the OwnerField specified.");
                }
                SetColumn(2, value);
            }
        }

        /// <summary>
        /// Explicit when there is no related field, or when the related field has no OwnerField.
        /// </summary>
        internal bool IsOwnerExplicit { get { return RelatedField == null || RelatedField.OwnerField == null; } }

        private void SetColumn(int index, ViewColumn column)
        {
            // Slot changes are rejected once locked, which keeps the Count cached after locking
            // consistent with the slots.
            if (IsLocked)
                throw new InstanceIsLockedException();

            ViewColumn oldColumn = columns[index];
            // The old column is detached only if it still points back to this set, so a column
            // owned by another set is left alone.
            if (oldColumn != null && oldColumn.RelatedColumnSet == this)
                oldColumn.RelatedColumnSet = null;

            columns[index] = column;

            // Only an unowned column is attached. A column owned elsewhere is stored in the slot
            // but keeps its existing RelatedColumnSet.
            if (column != null && column.RelatedColumnSet == null)
                column.RelatedColumnSet = this;
        }

        /// <summary>
        /// Gets or sets the collection of all other columns mapped from the <see cref="StructField"/> instances that are contained within the structure mapped by the serialized <see cref="Field"/> .
        /// </summary>
        public StructFieldViewColumnSet ContainedColumns
        {
            get { return containedColumns; }
            set { containedColumns = value; }
        }

        #region Interface to IEnumerable, IEnumerator

        private int count = -1;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="column"><inheritdoc/></param>
        public override void Remove(IColumn column)
        {
            if (IsLocked)
                throw new InstanceIsLockedException();

            // Matches by reference. Every matching slot is cleared through SetColumn, which detaches
            // it, and the column is then removed from the contained set too.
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
            // Writes only what this set's enumeration yields, starting at index and advancing by
            // one per column.
            foreach (ViewColumn column in this)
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

                // Example: item id and owner id set, owner type id null, 2 contained columns gives
                // 3 - 1 + 2 = 4.
                int result = columns.Length;
                foreach (ViewColumn column in columns)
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

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueTypeCollectionFieldViewColumnSet"/> class.
        /// </summary>
        /// <param name="culture">The culture for the column set.</param>
        public ValueTypeCollectionFieldViewColumnSet(Culture culture)
            : base(culture)
        {
            columns = new ViewColumn[3];
        }

        /// <summary>
        /// Initializes a new instance of the pre-configured <see cref="ValueTypeCollectionFieldViewColumnSet"/> class.
        /// </summary>
        /// <param name="culture">The culture for the column set.</param>
        /// <param name="itemIdColumn">A <see cref="ViewColumn"/> class representing the item primary key column.</param>
        public ValueTypeCollectionFieldViewColumnSet(Culture culture, ViewColumn itemIdColumn)
            : base(culture)
        {
            columns = new ViewColumn[] { itemIdColumn, null, null };
        }

        public override void Dump(TextWriter output, string indent)
        {
            output.WriteLine(indent + "ValueTypeCollection view columns:");
            ItemIdColumn.Dump(output, indent);
            // The owner columns and the contained set may be null, so each is dumped only when
            // present. All columns are written at the heading's indent.
            if (OwnerIdColumn != null)
                OwnerIdColumn.Dump(output, indent);
            if (OwnerTypeIdColumn != null)
                OwnerTypeIdColumn.Dump(output, indent);
            if (containedColumns != null)
                containedColumns.Dump(output, indent);
        }
    }
}

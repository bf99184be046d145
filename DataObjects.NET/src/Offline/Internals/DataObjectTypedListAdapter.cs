/*
 * Presents one offline DataObject as a fixed-size, one-element bindable list. The list's name and
 * item properties come from TypedListHelper, based on the object's type and ObjectSet. Operations
 * that add, remove, replace, sort or search throw NotSupportedException. Reading, editing and
 * change notification are supported. Change events reach subscribers unless a BeginInit/EndInit
 * block is open; events raised inside it are dropped and one Reset is raised when the outermost
 * EndInit runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using DataObjects.NET.Offline.UI;
using DataObjects.NET.UI;

namespace DataObjects.NET.Offline.Internals
{
    internal class DataObjectTypedListAdapter: IExtendedBindingList
    {
        #region Internal fields
        /// <summary>
        /// The single wrapped object; every member reads it, and the constructor stores it without
        /// a null check.
        /// </summary>
        DataObject dataObject;
// ReSharper disable FieldCanBeMadeReadOnly.Local
        ListChangedEventHandler listChanged;
// ReSharper restore FieldCanBeMadeReadOnly.Local
        #endregion

        #region Private \ internal methods

        IList List { get { return this; } }

        #endregion

        #region IList & ICollection & IEnumerable members

        bool IList.IsReadOnly { get { return false; } }

        object IList.this[int index] {
            get {
                // Index 0 is the only valid position; any other index throws.
                if (index == 0)
                    return dataObject;
                throw new IndexOutOfRangeException("You can access only element 0 of the DataObjectListAdapter");
            }
            set {
                throw new NotSupportedException("Operation not supported");
            }
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException("Operation not supported");
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException("Operation not supported");
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException("Operation not supported");
        }

        bool IList.Contains(object value)
        {
            DataObject other = value as DataObject;
            if (other == null)
                return false;
            // Compares by Key, not by reference, so a different instance with the same key counts
            // as contained.
            return other.Key == dataObject.Key;
        }

        void IList.Clear()
        {
            throw new NotSupportedException("Operation not supported");
        }

        int IList.IndexOf(object value)
        {
            // Built on Contains, so the result is 0 for a key match and -1 otherwise.
            if (List.Contains(value))
                return 0;
            return -1;
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException("Operation not supported");
        }

        bool IList.IsFixedSize { get { return true; } }

        bool ICollection.IsSynchronized { get { return false; } }

        int ICollection.Count { get { return 1; } }

        void ICollection.CopyTo(Array array, int index)
        {
            // Writes the single element at the given index; the bounds check is left to
            // Array.SetValue.
            array.SetValue(dataObject, index);
        }

        object ICollection.SyncRoot { get { return null; } }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new SingleObjectEnumerator(dataObject);
        }

        #endregion

        #region ITypedList members

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return TypedListHelper.GetListName(listAccessors, dataObject.Type, dataObject.ObjectSet,
                new GetListNameEventArgs(dataObject));
        }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return TypedListHelper.GetItemProperties(listAccessors, dataObject.Type, dataObject.ObjectSet);
        }

        #endregion

        #region IBindingList members
        object IBindingList.AddNew()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// AddIndex and RemoveIndex accept the call and do nothing.
        /// </summary>
        void IBindingList.AddIndex(PropertyDescriptor property)
        {
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
        }

        void IBindingList.RemoveSort()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Editing the properties of the single object is allowed even though adding and removing
        /// items are not.
        /// </summary>
        bool IBindingList.AllowEdit { get { return true; } }

        bool IBindingList.AllowNew { get { return false; } }

        bool IBindingList.AllowRemove { get { return false; } }

        bool IBindingList.SupportsChangeNotification { get { return true; } }

        bool IBindingList.SupportsSearching { get { return false; } }

        bool IBindingList.SupportsSorting { get { return false; } }

        bool IBindingList.IsSorted { get { return false; } }

        PropertyDescriptor IBindingList.SortProperty { get { throw new NotSupportedException(); } }

        ListSortDirection IBindingList.SortDirection { get { throw new NotSupportedException(); } }

        event ListChangedEventHandler IBindingList.ListChanged {
            add { listChanged += value; }
            // Delegate.Remove behaves like -=; removing a handler that was never added leaves the
            // list unchanged.
            remove { listChanged = (ListChangedEventHandler) Delegate.Remove(listChanged, value); }
        }

        void IExtendedBindingList.OnListChanged(ListChangedEventArgs eventArgs)
        {
            // Events arriving during initialization are discarded, not queued; the Reset raised by
            // EndInit covers them.
            if (!IsInitializing) {
                OnListChangedInner(eventArgs);
            }
        }

        private void OnListChangedInner(ListChangedEventArgs eventArgs)
        {
            if (listChanged != null)
                listChanged(this, eventArgs);
        }

        #endregion

        #region ISupportInitialize members

        private int m_initCounter;

        public bool IsInitializing
        {
            get { return m_initCounter > 0; }
        }

        void ISupportInitialize.BeginInit()
        {
            m_initCounter++;
        }

        void ISupportInitialize.EndInit()
        {
            // An EndInit without a matching BeginInit is ignored, so the counter never goes
            // negative.
            if (m_initCounter > 0) {
                m_initCounter--;
                // Example: two BeginInit calls set the counter to 2. The first EndInit only lowers
                // it to 1. The second lowers it to 0 and raises one Reset with both indexes at -1.
                if (m_initCounter == 0) {
                    // end of initializing
                    OnListChangedInner(new ListChangedEventArgs(ListChangedType.Reset, -1, -1));
                }
            }
        }

        #endregion

        internal DataObjectTypedListAdapter(DataObject dataObject)
        {
            this.dataObject = dataObject;
        }
    }
}

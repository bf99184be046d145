/*
 * Mutable state handed to ObjectSet.CreateObject while a set is filled: the target set, the fill
 * queue, the current online object and its type fill descriptor. ObjectSetProvider reuses one
 * instance for a whole loop and resets the object and descriptor before each CreateObject call.
 */
namespace DataObjects.NET.Offline.Internals
{
    public class FillContext
    {
        private ObjectSet objectSet;
        private DataObjects.NET.DataObject onlineDataObject;
        private DataObject offlineDataObject;
        private TypeFillDescriptor typeFillDescriptor;
        private FillQueue fillQueue;
        private bool initFields = false;

        internal ObjectSet ObjectSet { get { return objectSet; } }
        internal DataObjects.NET.DataObject OnlineDataObject { get { return onlineDataObject; } }
        internal void SetOnlineDataObject(DataObjects.NET.DataObject onlineDataObject)
        {
            this.onlineDataObject = onlineDataObject;
        }

        internal DataObject OfflineDataObject { get { return offlineDataObject; } }
        internal void SetOfflineDataObject(DataObject offlineDataObject)
        {
            this.offlineDataObject = offlineDataObject;
        }

        /// <summary>
        /// Read through the current online object, so SetOnlineDataObject must have been called
        /// with a non-null object first.
        /// </summary>
        internal Session Session { get { return onlineDataObject.Session; } }

        public FillDescriptor FillDescriptor { get { return objectSet.FillDescriptor; } }

        internal TypeFillDescriptor TypeFillDescriptor { get { return typeFillDescriptor; } }
        internal void SetTypeFillDescriptor(TypeFillDescriptor typeFillDescriptor)
        {
            this.typeFillDescriptor = typeFillDescriptor;
        }

        /// <summary>
        /// Null in the context that ObjectSetProvider builds for creating stubs.
        /// </summary>
        internal FillQueue FillQueue { get { return fillQueue; } }

        internal bool InitFields { get { return initFields; } set { initFields = value; } }
        internal FillContext(ObjectSet objectSet, FillQueue fillQueue)
        {
            this.objectSet = objectSet;
            this.fillQueue = fillQueue;
        }
    }
}

/*
 * A fill queue entry that pairs an object key with an optional type fill descriptor. Equality and
 * hashing use the key only, so two entries for one key with different descriptors are equal.
 */
using DataObjects.NET.Resources;

namespace DataObjects.NET.Offline
{
    internal class FillQueueItem
    {
        private Key objectKey;
        private TypeFillDescriptor typeFillDescriptor;

        internal Key ObjectKey { get { return objectKey; } }
        internal TypeFillDescriptor TypeFillDescriptor { get { return typeFillDescriptor; } }

        public override bool Equals(object obj)
        {
            FillQueueItem fillQueueItem = obj as FillQueueItem;
            return fillQueueItem != null && objectKey == fillQueueItem.objectKey;
        }

        public override int GetHashCode()
        {
            return objectKey.GetHashCode();
        }

        internal FillQueueItem(Key objectKey, TypeFillDescriptor typeFillDescriptor)
        {
            this.objectKey = objectKey;
            this.typeFillDescriptor = typeFillDescriptor;
        }

        /// <summary>
        /// Leaves the descriptor null, so a consumer must supply a type descriptor itself.
        /// </summary>
        internal FillQueueItem(Key objectKey)
        {
            this.objectKey = objectKey;
            typeFillDescriptor = null;
        }
    }
}

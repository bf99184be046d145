/*
 * Walks a set of object keys breadth-first, in generations, so that an ObjectSet can be filled to
 * a limited depth. Enqueue skips duplicate keys and records each new key for the generation being
 * built. SetGenerationMark takes the current queue length as the size of the current generation
 * and preloads those objects through the session. When the fill descriptor lists loadable fields,
 * it also preloads those fields per type and per culture. Dequeue counts that generation down and
 * moves to the next one when it reaches zero. Past maxGeneration, Peek and Dequeue yield nothing
 * and StubDequeue drains the rest.
 */
using System;
using System.Collections;
using DataObjects.NET.Helpers;
using DataObjects.NET.ObjectModel;
using DataObjects.NET.Resources;

namespace DataObjects.NET.Offline
{
    internal class FillQueue
    {
        private Queue fillQueue = new Queue();
        /// <summary>
        /// The stored value is only a non-null marker (the table itself). Keys are never removed,
        /// so this table counts every key ever accepted.
        /// </summary>
        private Hashtable enqueued = new Hashtable();
        /// <summary>
        /// Keys enqueued since the last generation mark; they are handed to Session.Preload when
        /// the next mark is set.
        /// </summary>
        private ArrayList generationItems = new ArrayList();
        private ObjectSet objectSet;
        private int maxGeneration;
        private int generation;
        /// <summary>
        /// Items left to dequeue before the current generation ends.
        /// </summary>
        private int generationMark;
        private Session session;
        private readonly Hashtable hsFieldLists;
        /// <summary>
        /// Holds what the latest Preload returned; it is replaced at each new generation mark.
        /// </summary>
        private StrongReferenceHolder srHolder;

        internal ObjectSet ObjectSet { get { return objectSet; } }
        internal int Count { get { return fillQueue.Count; } }
        /// <summary>
        /// Every accepted key stays in enqueued, so filled equals accepted minus still queued; for
        /// example 10 accepted with 3 queued gives 7.
        /// </summary>
        internal int CountFilled { get { return enqueued.Count - fillQueue.Count; } }
        internal int CountTotal { get { return enqueued.Count; } }
        internal int MaxGeneration { get { return maxGeneration; } }
        internal int CurrentGeneration { get { return generation; } }

        internal void Enqueue(FillQueueItem fillQueueItem)
        {
            Key key = fillQueueItem.ObjectKey;
            // Keys whose ID is zero or negative are dropped, and so is a key already accepted,
            // even if its descriptor differs.
            if ((key.ID > 0) && (enqueued[key] == null)) {
                generationItems.Add(key);
                fillQueue.Enqueue(fillQueueItem);
                enqueued[key] = enqueued;
            }
        }

        internal FillQueueItem Peek()
        {
            if (fillQueue.Count == 0)
                return null;

            // The depth limit: once the generation count passes maxGeneration, the remaining items
            // are left for StubDequeue.
            if (generation > maxGeneration)
                return null;

            return (FillQueueItem) fillQueue.Peek();
        }

        internal void Dequeue()
        {
            if (fillQueue.Count == 0)
                return;

            if (generation > maxGeneration)
                return;

            fillQueue.Dequeue();
            // Example: a mark of 3 reaches 0 on the third Dequeue. The generation then advances
            // and the mark becomes the number of items enqueued while those three were processed.
            generationMark--;
            if (generationMark == 0) {
                generation++;
                SetGenerationMark();
            }
        }

        /// <summary>
        /// Must be called once after the first keys are enqueued and before the first Peek;
        /// afterwards Dequeue calls it at each generation end.
        /// </summary>
        internal void SetGenerationMark()
        {
            generationMark = fillQueue.Count;
            // With an empty queue the mark stays 0 and generationItems is kept, so nothing is
            // preloaded.
            if (generationMark > 0) {
                PreloadNextGeneration();
                generationItems.Clear();
            }
        }

        private void PreloadNextGeneration()
        {
            // After the previous clear, generationItems holds the same keys that are now queued,
            // so one Preload call covers the whole generation.
            srHolder = session.Preload(generationItems.ToArray(typeof(Key)) as Key[]);

            // Field preloading runs only when the constructor found at least one field marked
            // Load.
            if (hsFieldLists.Count > 0) {
                Hashtable hsDataObjects = new Hashtable();
                DataObjects.NET.DataObject dataObject;
                ArrayList dataObjectList;
                // Groups the preloaded objects by type, skipping keys that the session no longer
                // resolves.
                foreach (Key key in srHolder.items.Keys) {
                    dataObject = session[key];
                    if (dataObject != null) {
                        if (hsDataObjects[dataObject.Type] == null)
                            hsDataObjects[dataObject.Type] = new ArrayList();
                        dataObjectList = (ArrayList) hsDataObjects[dataObject.Type];
                        dataObjectList.Add(dataObject);
                    }
                }

                ArrayList fieldList;
                ArrayList preloadFieldNames;
                Culture defaultCulture = session.Domain.Configuration.Cultures.DefaultCulture;
                foreach (ObjectModel.Type type in hsDataObjects.Keys) {
                    // Field lists are keyed by type name, so types without a descriptor entry get
                    // no field preload.
                    fieldList = (ArrayList) hsFieldLists[type.Name];
                    if (fieldList != null) {
                        dataObjectList = (ArrayList) hsDataObjects[type];
                        preloadFieldNames = new ArrayList();
                        foreach (Culture culture in session.Domain.Configuration.Cultures) {
                            preloadFieldNames.Clear();
                            foreach (FieldFillDescriptor ffd in fieldList) {
                                // A field is preloaded for a culture it names. A field with an
                                // empty culture list is preloaded only for the default culture.
                                if (ffd.ContainsCultureName(culture.Name) || ((ffd.CultureNames == "") && ((object) culture == (object) defaultCulture)))
                                    preloadFieldNames.Add(ffd.Name);
                            }
                            // Issues one Preload per culture and merges the result into the same
                            // holder.
                            srHolder.Union(session.Preload(dataObjectList, preloadFieldNames.ToArray(typeof (string)) as string[], new Culture[1] {culture}));
                        }
                    }
                }
            }
        }

        internal FillQueueItem[] StubDequeue()
        {
            // Returns null while still within the depth limit. Otherwise it empties the queue and
            // returns the items in queue order, possibly as an empty array.
            if (generation <= maxGeneration) return null;
            int count = fillQueue.Count;
            FillQueueItem[] fillQueueItems = new FillQueueItem[count];
            for (int i = 0; i < count; i++)
                fillQueueItems[i] = (FillQueueItem) fillQueue.Dequeue();
            return fillQueueItems;
        }

        internal FillQueue(Session session, FillDescriptor fillDescriptor, int maxGeneration)
        {
            this.session = session;
            this.hsFieldLists = new Hashtable();
            // A null descriptor leaves hsFieldLists empty, so only key-level preloads happen.
            if (fillDescriptor != null) {
                ArrayList fieldList;
                foreach (TypeFillDescriptor typeFillDescriptor in fillDescriptor.TypeFillDescriptors) {
                    fieldList = new ArrayList();
                    foreach (FieldFillDescriptor ffd in typeFillDescriptor.FieldFillDescriptors) {
                        if (ffd.Load)
                            fieldList.Add(ffd);
                    }
                    if (fieldList.Count > 0)
                        hsFieldLists[typeFillDescriptor.Name] = fieldList;
                }
            }
            this.maxGeneration = maxGeneration;
        }
    }
}

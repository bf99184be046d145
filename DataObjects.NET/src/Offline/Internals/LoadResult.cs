/*
 * A serializable result that carries the resulting ObjectSet and the keys registered as removed.
 */
using System;
using System.Collections;
using DataObjects.NET.Tools;

namespace DataObjects.NET.Offline.Internals
{
    [Serializable]
    public sealed class LoadResult
    {
        private ObjectSet resultObjectSet;
        internal ObjectSet ResultObjectSet {set { resultObjectSet = value; } get { return resultObjectSet; }}
        internal void RegisterRemovedObject(Key objectKey)
        {
            removedObjects.Add(objectKey);
        }

        private ArrayList removedObjects = new ArrayList();

        internal Key[] RemovedKeys {
            get {
                // Each read returns a new array in registration order, with duplicates kept.
                Key[] keys = new Key[removedObjects.Count];
                removedObjects.CopyTo(keys, 0);
                return keys;
            }
        }
    }
}

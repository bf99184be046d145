using System;
using System.Collections;
using System.Collections.Specialized;
using DataObjects.NET.Offline.Helpers;
using DataObjects.NET.Remoting;
using DataObjects.NET.UI;

namespace DataObjects.NET.Offline
{
    /// <summary>
    /// Call context used while merging into an ObjectSet. It has no session or domain, and both
    /// properties throw InvalidOperationException.
    /// </summary>
    internal class MergeCallContext : CallContext, IObjectSetBoundObject
    {
        private Hashtable hsChangedObjects;
        private Hashtable hsSourceChangedObjects;
        private HybridDictionary keyMapping;
        private ObjectSet objectSet;
        private HybridDictionary bindingLists;

        /// <summary>
        /// A <see cref="Session"/> is not accessible in this context.
        /// </summary>
        public override Session Session {
            get { throw new InvalidOperationException("A Session is not accessible in this context."); }
        }

        /// <summary>
        /// A <see cref="Domain"/> is not accessible in this context.
        /// </summary>
        public override Domain Domain {
            get { throw new InvalidOperationException("A Domain is not accessible in this context."); }
        }

        /// <summary>
        /// <see cref="ObjectSet"/> the context is bound to.
        /// </summary>

        public ObjectSet ObjectSet {
            get { return objectSet; }
        }

        /// <summary>
        /// The <see cref="Hashtable"/> storing changed objects.
        /// </summary>
        public Hashtable ChangedObjects {
            get { return hsChangedObjects; }
            set { hsChangedObjects = value; }
        }

        /// <summary>
        /// The <see cref="Hashtable"/> storing objects changed in the source set.
        /// </summary>
        public Hashtable SourceChangedObjects {
            get { return hsSourceChangedObjects; }
            set { hsSourceChangedObjects = value; }
        }

        /// <summary>
        /// The <see cref="HybridDictionary"/> storing mapping from target keys to source keys and vice versa.
        /// </summary>
        public HybridDictionary KeyMapping {
            get {
                // Created on first access, so the getter never returns null.
                if (keyMapping == null)
                    keyMapping = new HybridDictionary();
                return keyMapping;
            }
        }

        /// <summary>
        /// Adds delayed list changed event to the specified list.
        /// </summary>
        /// <param name="list">The list to delay event for.</param>
        /// <param name="descriptor">Change event description.</param>
        public void AddDelayedEvent(IExtendedBindingList list, ListChangedEventDescriptor descriptor)
        {
            // Maps each list to the events held back for it, kept in arrival order.
            if (bindingLists == null)
                bindingLists = new HybridDictionary();

            ArrayList delayedEvents;
            if (!bindingLists.Contains(list)) {
                delayedEvents = new ArrayList();
                bindingLists.Add(list, delayedEvents);
            }
            else {
                delayedEvents = bindingLists[list] as ArrayList;
                if ((delayedEvents.Count == 1) && (((ListChangedEventDescriptor) delayedEvents[0]).EventType == System.ComponentModel.ListChangedType.Reset))
                    return; // Reset should be raised for forcing list to reset internal cashes. The others don't matter.
                // A new Reset replaces everything held so far, leaving that Reset as the only
                // event.
                if (descriptor.EventType == System.ComponentModel.ListChangedType.Reset)
                    delayedEvents.Clear();
            }
            delayedEvents.Add(descriptor);
        }

        /// <summary>
        /// Gets the stored delayed events.
        /// </summary>
        public HybridDictionary GetDelayedEvents()
        {
            // Returns null if no event was ever added, and an empty dictionary after
            // EmptyDelayedEvents.
            return bindingLists;
        }

        /// <summary>
        /// Removes the all delayed events.
        /// </summary>
        public void EmptyDelayedEvents()
        {
            if (bindingLists != null)
                bindingLists.Clear();
        }

        public MergeCallContext(ObjectSet objectSet)
        {
            this.objectSet = objectSet;
        }
    }
}

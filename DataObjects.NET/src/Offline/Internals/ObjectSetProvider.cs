/*
 * A shared data service that builds offline ObjectSets from key arrays or query text. The key
 * overloads lock the session and go through a transactional virtual method. The query overloads
 * run their query and the fill inside their own transaction, retrying when Rollback allows. Both
 * paths end in InnerCreateObjectSet, which removes duplicate keys and adds them to the result. It
 * then drains a FillQueue one generation at a time, creating an offline object for each key the
 * session resolves, and finally creates stubs for items beyond the fill depth.
 */
using System;
using System.Collections;
using DataObjects.NET.Attributes;
using DataObjects.NET.Resources;

namespace DataObjects.NET.Offline.Internals
{
    [ServiceType(DataServiceType.Shared)]
    public abstract class ObjectSetProvider: DataService
    {
        [Transactional(TransactionMode.Disabled)]
        public QueryResult CreateObjectSet(Key[] ids)
        {
            lock (Session) {
                return TransactionalInnerCreateObjectSet(ids, new FillDescriptor());
            }
        }

        [Transactional(TransactionMode.Disabled)]
        public QueryResult CreateObjectSet(Key[] ids, string fillExpression)
        {
            lock (Session) {
                return TransactionalInnerCreateObjectSet(ids, new FillDescriptor(Domain.ObjectModel, fillExpression));
            }
        }

        [Transactional(TransactionMode.Disabled)]
        public QueryResult CreateObjectSet(Key[] ids, FillDescriptor descriptor)
        {
            lock (Session) {
                return TransactionalInnerCreateObjectSet(ids, descriptor);
            }
        }

        [Transactional(TransactionMode.Disabled)]
        public QueryResult CreateObjectSet(string query)
        {
            // A null fill expression makes the query path use a default FillDescriptor.
            return CreateObjectSet(query, null);
        }

        [Transactional(TransactionMode.Disabled)]
        public QueryResult CreateObjectSet(string query, string fillExpression)
        {
            lock (Session) {
                TransactionController controller =
                    session.CreateTransactionController(TransactionMode.NewTransactionRequired);
                // Each retry repeats the query and the fill in full. When Rollback(e, true)
                // returns false, the exception is rethrown.
                while (true) {
                    try {
                        Query q = Session.CreateQuery(query);
                        DataObjects.NET.QueryResult qr = q.Execute();
                        FillDescriptor fd = fillExpression == null ? new FillDescriptor() : new FillDescriptor(Domain.ObjectModel, fillExpression);
                        QueryResult result = InnerCreateObjectSet(qr.GetKeys(), fd);
                        // Committed only after the fill, so the query and the loading share one
                        // transaction.
                        controller.Commit();
                        return result;
                    }
                    catch (Exception e) {
                        if (controller.Rollback(e, true))
                            continue;
                        throw;
                    }
                }
            }
        }

        [Transactional(TransactionMode.TransactionRequired)]
        protected virtual QueryResult TransactionalInnerCreateObjectSet(Key[] ids, FillDescriptor descriptor)
        {
            return InnerCreateObjectSet(ids, descriptor);
        }

        private QueryResult InnerCreateObjectSet(Key[] keys, FillDescriptor descriptor)
        {
            QueryResult queryResult = null;

            ObjectSet objectSet = new ObjectSet(Session, descriptor);
            queryResult = new QueryResult(objectSet);

            Hashtable hsAdded = new Hashtable();
            // The fill depth taken from the descriptor becomes the queue's generation limit.
            FillQueue fillQueue = new FillQueue(Session, descriptor, descriptor.FillDepth);
            for (int i = 0; i < keys.Length; i++) {
                Key key = keys[i];
                // Duplicate keys are skipped; for example, [A, B, A] enqueues and adds A and B
                // once each.
                if (hsAdded[key] == null) {
                    hsAdded[key] = key;
                    // The default descriptor is a marker that is replaced later by the descriptor
                    // for the object's actual type.
                    FillQueueItem fq = new FillQueueItem(key, TypeFillDescriptor.DefaultTypeFillDescriptor);
                    fillQueue.Enqueue(fq);
                    queryResult.AddKey(key);
                }
            }

            // Sets the first generation to the initial keys and preloads them; this must run
            // before the first Peek.
            fillQueue.SetGenerationMark();
            FillQueueItem fillQueueItem = fillQueue.Peek();
            FillContext filler = new FillContext(objectSet, fillQueue);
            while (fillQueueItem != null) {
                Key key = fillQueueItem.ObjectKey;
                DataObjects.NET.DataObject dataObject = Session[key];
                // Keys the session cannot resolve are skipped but still dequeued, so generation
                // counting stays in step.
                if (dataObject != null) {
                    TypeFillDescriptor typeFillDescriptor = (fillQueueItem.TypeFillDescriptor ==
                        TypeFillDescriptor.DefaultTypeFillDescriptor) ? descriptor.TypeFillDescriptors[dataObject.Type]
                            : fillQueueItem.TypeFillDescriptor;
                    filler.SetOnlineDataObject(dataObject);
                    filler.SetTypeFillDescriptor(typeFillDescriptor);
                    objectSet.CreateObject(filler);
                }
                fillQueue.Dequeue();
                fillQueueItem = fillQueue.Peek();
            }

            // Non-null only when the loop stopped at the depth limit rather than on an empty
            // queue.
            FillQueueItem[] fillQueueItems = fillQueue.StubDequeue();
            // Stubs are created with no fill queue and no type fill descriptor.
            filler = new FillContext(objectSet, null);
            if (fillQueueItems != null) {
                for (int i = 0; i < fillQueueItems.Length; i++) {
                    filler.SetOnlineDataObject(Session[fillQueueItems[i].ObjectKey]);
                    objectSet.CreateObject(filler);
                }
            }

            return queryResult;
        }

        protected override void OnCreate()
        {
        }
    }
}

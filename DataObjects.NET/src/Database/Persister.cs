using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.EnterpriseServices;
using System.Runtime;

using DataObjects.NET;
using DataObjects.NET.Caching;
using DataObjects.NET.Database;
using DO=DataObjects.NET;
using DM=DataObjects.NET.DatabaseModel;
using OM=DataObjects.NET.ObjectModel;
using DataObjects.NET.Internals;
using DataObjects.NET.Resources;
using DataObjects.NET.FullText;
using DataObjects.NET.Versionizing;

namespace DataObjects.NET.Database {
	/// <summary>
	/// Persister for a database driver.
	/// </summary>
	public abstract class Persister:StatefulUtilityBase {
		#region Abstract methods

		/// <summary>
		/// Sets the command timeout for all database commands created by the current persister.
		/// </summary>
		/// <param name="commandTimeout">The specified timeout.</param>
		public abstract void SetCommandTimeout(int commandTimeout);

		/// <summary>
		/// Changes transaction isolation level for persister's connection.
		/// </summary>
		/// <param name="isolationLevel">New transaction level.</param>
		public abstract void ChangeIsolationLevel(IsolationLevel isolationLevel);

		/// <summary>
		/// Creates the savepoint in the current transaction of persister.
		/// </summary>
		/// <param name="name">Name of savepoint.</param>
		public abstract void CreateSavepoint(string name);

		/// <summary>
		/// Rollbacks to savepoint in the current transaction of persister.
		/// </summary>
		/// <param name="name">Name of the savepoint.</param>
		public abstract void RollbackToSavepoint(string name);

		/// <summary>
		/// Disposes the specified savepoint in the current transaction of persister.
		/// </summary>
		/// <param name="name">The savepoint to dispose.</param>
		public abstract void DisposeSavepoint(string name);

		/// <summary>
		/// Gets read-only view over key-value pairs of the database columns of the specified instance.
		/// </summary>
		/// <param name="instanceType">Type of the instance.</param>
		/// <param name="columns">Columns to fetch values for.</param>
		/// <param name="instanceKey">Key of the specified instance.</param>
		/// <param name="expectedVersionID">Expected id of version of the specified instance.</param>
		/// <param name="checkVersions">If set to <see langword="true" /> check versions.</param>
		/// <returns>
		/// Read-only view over database columns of the specified instance.
		/// </returns>
		public abstract IDictionary FetchInstanceColumns(DataObjects.NET.ObjectModel.Type instanceType, ArrayList columns, Key instanceKey, int expectedVersionID, bool checkVersions);
		/// <summary>
		/// Gets read-only view over key-value pairs of the database columns of the specified instance.
		/// </summary>
		/// <param name="instanceType">Type of the instance.</param>
		/// <param name="columns">Columns to fetch values for.</param>
		/// <param name="instanceKeys">Keys of the specified instance.</param>
		/// <param name="expectedVersionIDs">Expected ids of version of the specified instance.</param>
		/// <param name="checkVersions">If set to <see langword="true" /> check versions.</param>
		/// <returns>
		/// Read-only view over database columns of the specified instance.
		/// </returns>
		public abstract IDictionary[] FetchInstanceColumns(DataObjects.NET.ObjectModel.Type instanceType, ArrayList columns, Key[] instanceKeys, int[] expectedVersionIDs, bool checkVersions);
		/// <summary>
		/// Fetches the data object and returns read-only information about it.
		/// </summary>
		/// <param name="instanceKey">Key of the instance fetch to.</param>
		/// <returns>Read-only infromation about data object.</returns>
		public abstract DataObjectInstantiationInfo FetchDataObject(Key instanceKey);
		/// <summary>
		/// Fetches the data object if its version has changed and returns read-only information about it.
		/// </summary>
		/// <param name="instanceKey">Key of the instance fetch to.</param>
		/// <param name="expectedVersionID">Expected id of version of the specified instance.</param>
		/// <returns>Read-only infromation about data object. If the version of the data object
		/// is unchanged then the method returns <see langword="null" />.</returns>
		public abstract DataObjectInstantiationInfo FetchDataObjectIfVersionChanged(Key instanceKey, int expectedVersionID);
		/// <summary>
		/// Inserts database columns in the storage.
		/// </summary>
		/// <param name="instanceKey">The instance key of the inserted object.</param>
		/// <param name="instanceType">Type of the object inserting.</param>
		/// <param name="columnValues">Key-value pairs of the column and value each representing.</param>
		public abstract void InsertInstanceColumns(Key instanceKey, DataObjects.NET.ObjectModel.Type instanceType, ColumnValueDictionary columnValues);
		/// <summary>
		/// Updates database columns in the storage for specified instance.
		/// </summary>
		/// <param name="instanceType">Type of the updating instance.</param>
		/// <param name="columnValues">Key-value pairs of the column and value each representing.</param>
		/// <param name="instanceKey">The instance key of the updating object.</param>
		/// <param name="expectedVersionID">Expected id of version of the specified instance.</param>
		public abstract void UpdateInstanceColumns(DataObjects.NET.ObjectModel.Type instanceType, ColumnValueDictionary columnValues, Key instanceKey, int expectedVersionID);
		/// <summary>
		/// Updates version id of the specified instance.
		/// </summary>
		/// <param name="instanceKey">The instance key of the updating object.</param>
		/// <param name="expectedVersionID">The expected (old) version id of specified instance.</param>
		/// <param name="newVersionID">The new version id of specified instance.</param>
		public abstract void UpdateInstanceVersion(Key instanceKey, int expectedVersionID, int newVersionID);
		/// <summary>
		/// Deletes an object completely from the storage.
		/// </summary>
		/// <param name="instanceType">Type of the deleting instance.</param>
		/// <param name="instanceKey">The instance key of the deleting object.</param>
		/// <param name="expectedVersionID">Expected id of version of the specified instance.</param>
		public abstract void DeleteInstance(DataObjects.NET.ObjectModel.Type instanceType, Key instanceKey, int expectedVersionID);

		/// <summary>
		/// Locks the instance at database level.
		/// </summary>
		/// <param name="instanceType">Type of the instance.</param>
		/// <param name="instanceKey">The instance key to lock.</param>
		/// <param name="expectedVersionID">Expected id of version of the specified instance.</param>
		/// <param name="lockType">Type of the lock.</param>
		public abstract void LockInstance(DataObjects.NET.ObjectModel.Type instanceType, Key instanceKey, int expectedVersionID, LockType lockType);

		/// <summary>
		/// Builds the command text to query database.
		/// </summary>
		/// <param name="instanceType">Type of the instance to query.</param>
		/// <param name="forSubQuery">Flag indicating that acquired query is for subquery usage.
		/// When <see langword="true" /> clauses like "SELECT disinct" produces unnamed columns which is illegal for subqueries.
		/// In these cases probably a view definition should be produced.
		/// Note that idOnly parameters also must have this flag set to the same value.</param>
		/// <param name="idOnly">If set to <see langword="true" />, it returns required columns only and skips the calculated ones.</param>
		/// <param name="aliasName">The alias to present instance type.</param>
		/// <param name="options">The query options.</param>
		/// <param name="top">The amount of records acquired.</param>
		/// <param name="joins">The tree of joined types (with relations) in query.</param>
		/// <param name="sqlCondition">Condition of query.</param>
		/// <param name="ftsCondition">The full text search condition.</param>
		/// <param name="sqlRestriction">The restriction of query.</param>
		/// <param name="sqlOrderBy">Sequence of columns to order (aggregate, oppositionally and etc.) by in query.</param>
		/// <param name="isDistinct">Flag which shows whether resultset must be reduced to unique columns only.
		/// If query contains one, idOnly is set to true state, <paramref name="isDistinct"/> invokes more optimized SQL generation.</param>
		/// <param name="ftsResult">Receives queried full text search result (without it driver cannot decode some columns).</param>
		/// <returns>An <see cref="String" /> to query the instance, collection
		/// or subset of collection from the storage.</returns>
		public abstract string BuildQueryCommandText(
			OM.Type instanceType,
			bool forSubQuery,
			bool idOnly,
			string aliasName,
			QueryOptions options,
			long top,
			JoinTranslationResult joins,
			string sqlCondition,
			FtsCondition ftsCondition,
			string sqlRestriction,
			string sqlOrderBy,
			ref bool isDistinct,
			ref FtsResult ftsResult);

		/// <summary>
		/// Counts the records in database through collection field.
		/// </summary>
		/// <param name="collectionField">A collection field to count field through.</param>
		/// <param name="culture">Current culture of field.</param>
		/// <param name="ownerKey">Owner key of collection.</param>
		/// <returns>Count of collection records.</returns>
		public abstract int Count(OM.ICollectionField collectionField, Culture culture, Key ownerKey);

		/// <summary>
		/// Loads the range of collection items. Is significantly faster than the other methods for this purpose.
		/// </summary>
		/// <param name="field">The collection field to load range through.</param>
		/// <param name="culture">Current culture of field.</param>
		/// <param name="ownerKey">Owner key of collection.</param>
		/// <param name="itemKey">Key of the item foucing the range.</param>
		/// <param name="rangeType">Type of the range to fetch around focused item.</param>
		/// <param name="length">Length of the range.</param>
		/// <returns>Read-only range wrapped into <see cref="ReadOnlyList" />.</returns>
		public abstract IDictionary[] LoadRange(OM.ICollectionField field, Culture culture, Key ownerKey, Key itemKey, RangeType rangeType, long length);

		/// <summary>
		/// Loads the range of collection items. Is significantly faster than the other methods for this purpose.
		/// </summary>
		/// <param name="field">The collection field to load range through.</param>
		/// <param name="culture">Current culture of field.</param>
		/// <param name="ownerKey">Owner key of collection.</param>
		/// <param name="searchCriteria">Search criteria containing column-value pairs for items to search for.</param>
		/// <returns>
		/// Read-only range wrapped into <see cref="ReadOnlyList" />. Keeps no changes in the collection.
		/// </returns>
		public abstract IDictionary[] LoadRange(OM.ICollectionField field, Culture culture, Key ownerKey, ColumnValueDictionary searchCriteria);
		
		/// <summary>
		/// Loads the range of collection items mapped on key collection.
		/// </summary>
		/// <param name="field">The collection field to load range through.</param>
		/// <param name="culture">Current culture of field.</param>
		/// <param name="ownerKeys">Owner keys of collection.</param>
		/// <returns>Read-only mapped range wrapped into <see cref="ReadOnlyList" />.
		/// Keeps no changes in the collection.</returns>
		public abstract IDictionary[] LoadRange(OM.ICollectionField field, Culture culture, Key[] ownerKeys);

		/// <summary>
		/// Clears the collection field in database.
		/// </summary>
		/// <param name="field">The collection field to clear.</param>
		/// <param name="culture">Current culture of field.</param>
		/// <param name="ownerKey">Owner key of collection.</param>
		public abstract void Clear(OM.ICollectionField field, Culture culture, Key ownerKey);

		/// <summary>
		/// Adds new item into collection.
		/// </summary>
		/// <param name="field">The collection field to add value to.</param>
		/// <param name="culture">Current culture of field.</param>
		/// <param name="ownerKey">Owner key of collection.</param>
		/// <param name="columnValues">Key-value pairs of the column and value each representing.</param>
		public abstract void Add(OM.ICollectionField field, Culture culture, Key ownerKey, ColumnValueDictionary columnValues);

		/// <summary>
		/// Sets the values of the item.
		/// </summary>
		/// <param name="field">The collection field to set values to.</param>
		/// <param name="culture">Current culture of field.</param>
		/// <param name="ownerKey">Owner key of collection.</param>
		/// <param name="itemKey">Item key to set values to.</param>
		/// <param name="columnValues">Key-value pairs of the column and value each representing.</param>
		public abstract void Set(OM.ICollectionField field, Culture culture, Key ownerKey, Key itemKey, ColumnValueDictionary columnValues);

		/// <summary>
		/// Removes the item from collection.
		/// </summary>
		/// <param name="field">Field to remove value from.</param>
		/// <param name="culture">Current culture of field.</param>
		/// <param name="ownerKey">Owner key of collection.</param>
		/// <param name="itemKey">Item key to remove from collection.</param>
		public abstract void Remove(OM.ICollectionField field, Culture culture, Key ownerKey, Key itemKey);

		/// <summary>
		/// Builds the command text to query database.
		/// </summary>
		/// <param name="field">The collection field to query.</param>
		/// <param name="fieldCulture">Query culture of the field.</param>
		/// <param name="forSubQuery">Flag indicating that acquired query is for subquery usage.
		/// When <see langword="true" /> clauses like "SELECT disinct" produces unnamed columns which is illegal for subqueries.
		/// In these cases probably a view definition should be produced.
		/// Note that idOnly parameters also must have this flag set to the same value.</param>
		/// <param name="idOnly">If set to <see langword="true" />, it returns required columns only and skips the calculated ones.</param>
		/// <param name="aliasName">The alias to present instance type.</param>
		/// <param name="options">The query options.</param>
		/// <param name="top">The amount of records acquired.</param>
		/// <param name="sqlJoin">Joins of query (if instance type is clearly defined).</param>
		/// <param name="sqlCondition">Condition of query.</param>
		/// <param name="ftsCondition">The full text search condition.</param>
		/// <param name="sqlRestriction">The restriction of query.</param>
		/// <param name="sqlOrderBy">Sequence of columns to order (aggregate, oppositionally and etc.) by in query.</param>
		/// <param name="isDistinct">Flag which shows whether resultset must be reduced to unique columns only.
		/// If query contains one, idOnly is set to true state, <paramref name="isDistinct"/> invokes more optimized SQL generation.</param>
		/// <returns>An <see cref="String" /> to query the instance, collection
		/// or subset of collection from the storage.</returns>
		public abstract string BuildQueryCommandText(
			OM.ICollectionField field,
			Culture fieldCulture,
			bool forSubQuery,
			bool idOnly,
			string aliasName,
			QueryOptions options,
			long top,
			string sqlJoin,
			string sqlCondition,
			FtsCondition ftsCondition,
			string sqlRestriction,
			string sqlOrderBy,
			ref bool isDistinct);

		/// <summary>
		/// Executes the reader according to given commands.
		/// </summary>
		/// <param name="command">Tree of commands that must be executed as query.</param>
		/// <returns>Executes and returns the object which can enumerate query result.</returns>
		public abstract IDataReader ExecuteReader(IDbCommand command);

		/// <summary>
		/// Executes and fetches the data objects.
		/// </summary>
		/// <param name="command">Tree of commands that must be executed as query.</param>
		/// <param name="top">The amount of items to fetch.</param>
		/// <returns>Result of the fetch.</returns>
		public abstract ArrayList ExecuteAndFetchDataObjects(IDbCommand command, long top);

		/// <summary>
		/// Executes and fetches the items.
		/// </summary>
		/// <param name="command">Tree of commands that must be executed as query.</param>
		/// <param name="top">The amount of items to fetch.</param>
		/// <returns>Result of the fetch.</returns>
		public abstract IDictionary[] ExecuteAndFetchItems(IDbCommand command, long top);

		/// <summary>
		/// Executes the scalar command.
		/// </summary>
		/// <param name="command">Tree of commands that must be executed.</param>
		/// <returns>Result of the execution.</returns>
		public abstract object ExecuteScalar(IDbCommand command);

		/// <summary>
		/// Executes the non query command.
		/// </summary>
		/// <param name="command">Tree of commands that must be executed.</param>
		/// <returns>Count of affected records.</returns>
		public abstract int ExecuteNonQuery(IDbCommand command);

		/// <summary>
		/// Generates the new unique identifier.
		/// </summary>
		/// <param name="generator">Generator of identifier.</param>
		/// <returns>Generated identifier.</returns>
		public abstract object GenerateUniqueIdentifier(DM.Generator generator);

		#endregion

		#region Virtual methods

		
		/// <summary>
		/// Changed only through EnableProfiling, which notifies OnProfilingModeChanged.
		/// </summary>
		private bool profilingEnabled;
		/// <summary>
		/// Set once in the constructor from Driver.CreateProfiler and never replaced.
		/// </summary>
		private Profiler profiler;
		
		/// <summary>
		/// Begins the local (single-database) transaction.
		/// </summary>
		/// <param name="isolationLevel">Isolation level that transaction must be opened with.</param>
		/// <returns>Started transaction instance.</returns>
		public virtual IDbTransaction BeginTransaction(IsolationLevel isolationLevel) 
		{
			// The driver translates the framework isolation level before ADO.NET sees it. The
			// transaction opens on this persister's Connection.
			return Connection.BeginTransaction(Driver.TranslateIsolationLevel(isolationLevel));
		}
	
		/// <summary>
		/// Sets the transaction for persister.
		/// </summary>
		/// <param name="transaction">Transaction to set.</param>
		public virtual void SetTransaction(IDbTransaction transaction) {
			// Queued savepoint names belong to the previous transaction and must not be flushed
			// into the new one. Overrides have to call this base method to keep that rule.
			delayedSavepoints.Clear();
		}

		/// <summary>
		/// Enlists the driver in co-hosted distributed transaction.
		/// </summary>
		/// <param name="transaction">The transaction to enlist to.</param>
		/// <param name="isolationLevel">Isolation level that enlisted transaction must be opened with.</param>
		public virtual void EnlistDistributedTansaction(ITransaction transaction, IsolationLevel isolationLevel) {
			// The base refuses enlistment, so a driver whose Info reports SupportsEnlist has to
			// override this.
			throw new NotSupportedException("This driver doesn't support participation in dirtibuted transactions.");
		}

		/// <summary>
		/// Creates a new delayed savepoint in persister.
		/// </summary>
		/// <param name="name">Name of the delayed savepoint.</param>
		public void CreateDelayedSavepoint(string name) {
			// Only records the name; no database call happens until FlushDelayedSavepoints. A
			// duplicate name is queued again.
			delayedSavepoints.Add(name);
		}

		/// <summary>
		/// Rolls back persister to delayed savepoint in transaction.
		/// </summary>
		/// <param name="name">Name of the delayed savepoint to rollback transaction to.</param>
		public void RollbackToDelayedSavepoint(string name)
		{
			// LastIndexOf finds the latest queued entry with this name, so the savepoints queued
			// before it survive.
			int index = delayedSavepoints.LastIndexOf(name);
			if (index >= 0)
			{
				// This savepoint and every one queued after it never reached the database, so
				// dropping them from the queue is the whole rollback. Example: with A, B, C
				// queued, rolling back to B leaves A.
				delayedSavepoints.RemoveRange(index, delayedSavepoints.Count - index);
			}
			else
			{
				// The name was already flushed or never queued. Flushing empties the queue, so
				// every queued entry is newer than anything flushed, and all of them are discarded
				// before the database rollback.
				delayedSavepoints.Clear();
				RollbackToSavepoint(name);
			}
		}

		/// <summary>
		/// Disposes persister delayed savepoint of the current transaction.
		/// </summary>
		/// <param name="name">Name of the delayed savepoint to be disposed.</param>
		public void DisposeDelayedSavepoint(string name) 
		{
			// Same lookup as in rollback. Disposing a queued savepoint also drops every savepoint
			// queued after it.
			int index = delayedSavepoints.IndexOf(name);
			if (index >= 0)
			{
				delayedSavepoints.RemoveRange(index, delayedSavepoints.Count - index);
			}
			else
			{
				// Savepoints queued after a flushed one are discarded along with it before the
				// database dispose.
				delayedSavepoints.Clear();
				DisposeSavepoint(name);
			}
		}

		/// <summary>
		/// Flushes all queued delayed savepoint creations
		/// into the current transaction of persister.
		/// </summary>
		public void FlushDelayedSavepoints() {
			// Nothing is sent when no savepoint is queued.
			int count = delayedSavepoints.Count;
			if (count > 0) {
				string[] savepointNames = new string[count];
				// Copied so CreateSavepoints gets a plain array in queue order, oldest first.
				delayedSavepoints.CopyTo( savepointNames );
				CreateSavepoints( savepointNames );
				
				// Cleared only after every creation succeeds. If one throws, the whole queue
				// stays, including names already created.
				delayedSavepoints.Clear();
			}
		}

		/// <summary>
		/// Creates the savepoints.
		/// </summary>
		/// <param name="names">Savepoint names.</param>
		public virtual void CreateSavepoints(string[] names) {
			// Creates the savepoints one at a time in array order. A failure stops the loop and
			// leaves the earlier savepoints in place.
			int length = names.Length;
			for( int i = 0; i < length; i++ ) {
				this.CreateSavepoint( names[i] );
			}
		}

		/// <summary>
		/// Builds the join expression.
		/// </summary>
		/// <param name="joinType">Type of the join to build.</param>
		/// <param name="schemaNode">The schema node to join.</param>
		/// <param name="alias">The alias to join.</param>
		/// <param name="condition">The condition to join.</param>
		/// <returns>Built join expression.</returns>
		public virtual string BuildJoinExpression(string joinType, DM.ISchemaNode schemaNode, string alias, string condition) 
		{
			// Without an alias, the node's FullQuotedName is the only reference, and the condition
			// is always parenthesized. Example: "inner join", a node quoted as [dbo].[T], alias
			// "t" and "t.ID = o.ID" give "inner join [dbo].[T] t  on (t.ID = o.ID)".
			if (alias == null)
				return joinType + " " + schemaNode.FullQuotedName + " on (" + condition + ")";
			else
				return joinType + " " + schemaNode.FullQuotedName + " " + alias + "  on (" + condition + ")";
		}

		#endregion

		#region DataObject instantiation helper methods

		/// <summary>
		/// Determines whether the object with the specified key is cached.
		/// </summary>
		/// <param name="session">Session to determine the cached object through.</param>
		/// <param name="key">Key of cached object to determine.</param>
		/// <param name="versionId">Expected version id of the object.</param>
		/// <param name="transactionContext">The transaction context.</param>
		/// <returns>
		/// <see langword="null" /> if object hasn't been cached or
		/// if versions differ and cached object is unchanged
		/// else if the object is loaded to the session it returns 
		/// data object (<see cref="DO.DataObject" />) or 
		/// if the object is not loaded to the session <see cref="DO.DataObjectInstantiationInfo" /> returned.
		/// </returns>
		protected DataObjectIdentificationInfo IsObjectCached(Session session, Key key, int versionId, TransactionContext transactionContext) {
			/* Test is the object already cached in session */
			object cachedObject = session.Cache.IsObjectCached(key, versionId, transactionContext);

			// The session cache returns null, an identification info, or a DataObject, and the
			// three blocks below handle them in that order.
			if (cachedObject == null) {
				/* The object is not cached */
				return null;
			}

			{
				// Infos are returned as they are, including instantiation infos for objects not
				// yet loaded into the session.
				DataObjectIdentificationInfo info = cachedObject as DataObjectIdentificationInfo;

				if (info != null) {
					/* The instantiation info object */
					return info;
				}
			}

			{
				/* The object is cached in memory and it is a data object - its identification info is returned then */
				DO.DataObject dataObject = (DO.DataObject)cachedObject;
				// Any other cached type fails the cast above. The info is built from the live
				// object's internal key.
				return new DataObjectIdentificationInfo(dataObject.GetInternalKey(), dataObject);
			}
		}

		/// <summary>
		/// Tries to cache identification info if it is <see cref="DO.DataObjectInstantiationInfo" /> instance.
		/// </summary>
		/// <param name="session">The session to cache info to.</param>
		/// <param name="info">DataObject identification info to cache.</param>
		protected void TryCacheIdentificationInfo(Session session, DataObjectIdentificationInfo info) 
		{
			// Plain identification infos are not cached; only instantiation infos are stored.
			DataObjectInstantiationInfo instantiationInfo = info as DataObjectInstantiationInfo;
			if (instantiationInfo != null) {
				// Written under the same key to both the session cache and its global cache.
				session.Cache[instantiationInfo.Key] = instantiationInfo;
				session.Cache.GlobalCache[instantiationInfo.Key] = instantiationInfo;
			}
		}

		#endregion

		#region Versionizing support

		/// <summary>
		/// Resets current date to date specified,
		/// so all queries will be represent database state at the time,
		/// specified by tKey.
		/// </summary>
		/// <param name="tKey">Key including the data for new date to set.</param>
		public virtual void BrowsePast(Key tKey)
		{
			// The base throws. A driver whose Info reports SupportsVersionizing has to override
			// this and the two methods below.
			throw new NotSupportedException("Versionizing extension is not implemented in this database driver.");
		}

		/// <summary>
		/// Gets the available date range for history browsing in date properties.
		/// </summary>
		/// <returns>Key containing the range in date properties.</returns>
		public virtual Key GetBrowsePastRange()
		{
			throw new NotSupportedException("Versionizing extension is not implemented in this database driver.");
		}

		/// <summary>
		/// Gets the version info for the specified DO.
		/// </summary>
		/// <param name="key">Key of the <see cref="DataObjects.NET.DataObject" /> to get version info for.</param>
		/// <returns>Version info for specified object.</returns>
		public virtual VersionInfo[] GetDataObjectVersionInfo(Key key)
		{
			throw new NotSupportedException("Versionizing extension is not implemented in this database driver.");
		}
		#endregion

		/// <summary>
		/// Creates the query filter.
		/// </summary>
		/// <param name="alias">The type present in query to filter.</param>
		/// <returns>Built filter condition.</returns>
		public virtual string CreateQueryFilter(string alias)
		{
			// Null means no extra filter, so callers have to check for it before building SQL.
			return null;
		}
		
		/// <summary>
		/// Enables profiling.
		/// </summary>
		/// <value>If set to <see langword="True" />
		/// then profiling is enabled. Otherwise, profiling is disabled.</value>
		internal bool EnableProfiling
		{
			get
			{
				return profilingEnabled;
			}
			set
			{
				// Assigning the current value does nothing and does not call
				// OnProfilingModeChanged.
				if (profilingEnabled != value)
				{
					// The field is updated before the callback, so an override that reads
					// EnableProfiling sees the new value.
					profilingEnabled = value;
					OnProfilingModeChanged(value);
				}
			}
		}

		/// <summary>
		/// Gets the profiler of this persister.
		/// </summary>
		/// <value>Returns a <see cref="DataObjects.NET.Database.Profiler">Profiler</see> instance used for recording driver activity.</value>
		public Profiler Profiler
		{
			get
			{
				// Whatever Driver.CreateProfiler returned during construction.
				return profiler;
			}
		}

		#region Virtuals

		/// <summary>
		/// Called when profiling mode is changed.
		/// </summary>
		/// <param name="enableProfiling"></param>
		protected virtual void OnProfilingModeChanged(bool enableProfiling) {}

		/// <summary>
		/// Called when data reader is executed.
		/// </summary>
		/// <param name="reader">The executed reader.</param>
		protected virtual void OnDataReaderExecuted(IDataReader reader) {}

		#endregion

		/// <summary>
		/// Savepoint names in creation order, oldest first. As a field initializer it runs before
		/// the base constructor, so the list already exists during any call made from that
		/// constructor.
		/// </summary>
		private ArrayList delayedSavepoints = new ArrayList();
		
		#region Constructors

		/// <summary>
		/// Initializes a new instanse of <see cref="Persister" /> with the specified sesion.
		/// </summary>
		/// <param name="session">The session the persistece will belong.</param>
		public Persister(Session session) : base(session.Domain.InternalDriver, session) {
			// Runs after the base constructor has bound Driver and the session, but before any
			// derived constructor body. CreateProfiler therefore receives a persister whose
			// subclass fields are not yet set. A null session fails on session.Domain before the
			// base constructor runs.
			profiler = Driver.CreateProfiler(this);
		}
		#endregion
	}
}

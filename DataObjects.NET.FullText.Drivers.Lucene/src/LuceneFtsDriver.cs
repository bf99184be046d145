/*
 * Implements the full-text driver over a Lucene index kept in a directory. The constructor fills
 * settings and per-culture analyzers from connection parameters, UpdateIndex prepares the index
 * directory for the domain, and ExecuteQuery turns an FtsCondition into a query through
 * FtsConditionTranslator and returns object IDs with scores, each ID once. Indexer services wrap
 * LuceneFtIndexer instances and are created per session or registered domain-wide under
 * RuntimeServiceName. Setters that call EnsureDomainIsNotBuilt work only while the Domain is not
 * built, and the optimization timing fields are read and written under a lock on the driver.
 */
using System;
using System.Collections;
using System.Data;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Index;
using Lucene.Net.Documents;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using DataObjects.NET;
using DataObjects.NET.ObjectModel;

namespace DataObjects.NET.FullText.Drivers.Lucene
{
	public class LuceneFtsDriver: FtsDriver
	{
		/// <summary>
		/// Connection parameter keys read by the constructor; a key may carry a "-culture" suffix,
		/// as in "Analyzer-en".
		/// </summary>
		public const string IndexPathParameterName = "IndexPath";
		public const string DefaultAnalyzerParameterName = "DefaultAnalyzer";
		public const string AnalyzerParameterName = "Analyzer";
		public const string UseRamDirectoryParameterName = "UseRamDirectory";
		public const string GenerateAnyCultureFieldsParameterName = "GenerateAnyCultureFields";
		public const string IndexOptimizationPeriodParameterName = "IndexOptimizationPeriod";
		public const string MaxFieldLengthParameterName = "MaxFieldLength";
		public const string MaxMergeDocsParameterName = "MaxMergeDocs";
		public const string MergeFactorParameterName = "MergeFactor";
		public const string MinMergeDocsParameterName = "MinMergeDocs";

		/// <summary>
		/// StartBackgroundIndexing registers the domain-wide indexer under this name and
		/// StopBackgroundIndexing removes it by the same name.
		/// </summary>
		public const string RuntimeServiceName = "LuceneFtIndexer service";
        
		private bool useRam;

		private string indexPath;
		/// <summary>
		/// RAM copy of the disk index, built once when UseRAM is set and then returned by
		/// GetIndexDirectory in place of the disk directory.
		/// </summary>
		private RAMDirectory cachedRamDirectory;
		private bool generateAnyCultureFields;
		private int maxFieldLength;
		private int maxMergeDocs;
		private int mergeFactor;
		private int minMergeDocs;
		private TimeSpan indexOptimizationPeriod;
		/// <summary>
		/// Together with the next field, guarded by lock(this) in IndexOptimizationStart and
		/// IndexOptimizationCompleted.
		/// </summary>
		private DateTime lastIndexOptimizationTime;
		private bool isIndexOptimizationRunning;
		private LuceneAnalyzerCollection analyzers;
		private LuceneFtsConditionTranslator ftsConditionTranslator;	

		/// <summary>
		/// Registers this driver under two names, so either name selects the same driver type.
		/// </summary>
		static LuceneFtsDriver()
		{
			RegisteredDrivers.Add("lucene", typeof(LuceneFtsDriver));
			RegisteredDrivers.Add("dotlucene", typeof(LuceneFtsDriver));
		}

		public override string Type
		{
			get { return "Lucene"; }
		}

		public override string Description
		{
			get { return "Lucene full-text indexing and search driver for DataObjects.NET"; }
		}

		public override string Company
		{
			get { return "Lanlafen.example, Sample Team"; }
		}

		internal bool UseRAM
		{
			get { return useRam; }
		}

		public string IndexPath
		{
			get { return indexPath; }
			set
			{
				EnsureDomainIsNotBuilt();
				indexPath = value;
			}
		}

		/// <summary>
		/// Always opens the FSDirectory at IndexPath with the given create flag; the call that
		/// builds the RAM copy still returns the FSDirectory, and later calls return the copy.
		/// </summary>
		internal Directory GetIndexDirectory(bool create)
		{
			Directory result = FSDirectory.GetDirectory(IndexPath, create);
			
			if (UseRAM && cachedRamDirectory == null) {
				cachedRamDirectory = new RAMDirectory(result);
			}
			else if (cachedRamDirectory != null) {
				result = cachedRamDirectory;
			}

			return result;
		}

		public bool GenerateAnyCultureFields
		{
			get { return generateAnyCultureFields; }
			set
			{
				EnsureDomainIsNotBuilt();
				generateAnyCultureFields = value;
			}
		}

		/// <summary>
		/// Unlike IndexPath, the merge and length settings have no built-domain check; their
		/// defaults are set in the constructor.
		/// </summary>
		public int MaxFieldLength
		{
			get { return maxFieldLength; }
			set { maxFieldLength = value; }
		}

		public int MaxMergeDocs
		{
			get { return maxMergeDocs; }
			set { maxMergeDocs = value; }
		}

		public int MergeFactor
		{
			get { return mergeFactor; }
			set { mergeFactor = value; }
		}

		public int MinMergeDocs
		{
			get { return minMergeDocs; }
			set { minMergeDocs = value; }
		}

		public TimeSpan IndexOptimizationPeriod
		{
			get { return indexOptimizationPeriod; }
			set { indexOptimizationPeriod = value; }
		}

		public bool IsIndexOptimizationRunning
		{
			get 
			{	
				lock(this) {			
					return isIndexOptimizationRunning;
				}
			}
		}

		/// <summary>
		/// Claims the optimization run only if none is running and the period has passed since the
		/// last start or completion; with a 60-minute period and a last time t, calls before t+60
		/// min return false. A caller that gets true must later call IndexOptimizationCompleted, or
		/// every later call returns false.
		/// </summary>
		internal bool IndexOptimizationStart()
		{
			lock (this) {
				if (isIndexOptimizationRunning) {
					return false;
				}
				DateTime now = DateTime.UtcNow;
				if (lastIndexOptimizationTime + indexOptimizationPeriod < now) {
					lastIndexOptimizationTime = now;
					isIndexOptimizationRunning = true;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Resets the timer to the finish time, so the next period is counted from the end of the
		/// run.
		/// </summary>
		internal void IndexOptimizationCompleted()
		{
			lock (this) {
				lastIndexOptimizationTime = DateTime.UtcNow;
				isIndexOptimizationRunning = false;
			}
		}

		public LuceneAnalyzerCollection Analyzers
		{
			get { return analyzers; }
		}

		[CLSCompliant(false)]
		public LuceneFtsConditionTranslator FtsConditionTranslator
		{
			get { return ftsConditionTranslator; }
			// Accepts only a translator built for this driver and only before the Domain is built.
			set
			{
				EnsureDomainIsNotBuilt();
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				if (value.Driver != this) {
					throw new ArgumentException("Specified FtsConditionTranslator belongs to different LuceneFtsDriver.");
				}
				ftsConditionTranslator = value;
			}
		}

		internal void EnsureDomainIsNotBuilt()
		{
			if (Domain.Status != DomainStatus.NotBuilt) {
				throw new InvalidOperationException("Attempt to change full-text driver properties in the Domain with already called Build method.");
			}
		}

		/// <summary>
		/// Each overload creates a per-session FtIndexerService around a LuceneFtIndexer given the
		/// same period, short period or object limit.
		/// </summary>
		public override RuntimeService CreateFtIndexer(Session session)
		{
			return (RuntimeService)session.CreateService(typeof (FtIndexerService), new LuceneFtIndexer());
		}

		public override RuntimeService CreateFtIndexer(Session session, TimeSpan period)
		{
			return (RuntimeService)session.CreateService(typeof(FtIndexerService), new LuceneFtIndexer(period));
		}

		public override RuntimeService CreateFtIndexer(Session session, TimeSpan period, TimeSpan shortPeriod)
		{
			return (RuntimeService)session.CreateService(typeof(FtIndexerService), new LuceneFtIndexer(period, shortPeriod));
		}

		public override RuntimeService CreateFtIndexer(Session session, TimeSpan period, TimeSpan shortPeriod, int maxObjectsPerIteration)
		{
			return (RuntimeService)session.CreateService(typeof(FtIndexerService), new LuceneFtIndexer(period, shortPeriod, maxObjectsPerIteration));
		}

		public override RuntimeService CreateFtIndexer(Session session, int maxObjectsPerIteration)
		{
			return (RuntimeService) session.CreateService(typeof(FtIndexerService), new LuceneFtIndexer(maxObjectsPerIteration));
		}

		/// <summary>
		/// The overloads mirror CreateFtIndexer but register one domain-wide service under
		/// RuntimeServiceName.
		/// </summary>
		public override void StartBackgroundIndexing()
		{
			Domain.RuntimeServices.AddRuntimeService(RuntimeServiceName, typeof(FtIndexerService), new LuceneFtIndexer());
		}

		public override void StartBackgroundIndexing(TimeSpan period)
		{
			Domain.RuntimeServices.AddRuntimeService(RuntimeServiceName, typeof(FtIndexerService), new LuceneFtIndexer(period));
		}

		public override void StartBackgroundIndexing(TimeSpan period, TimeSpan shortPeriod)
		{
			Domain.RuntimeServices.AddRuntimeService(RuntimeServiceName, typeof(FtIndexerService), new LuceneFtIndexer(period, shortPeriod));
		}

		public override void StartBackgroundIndexing(TimeSpan period, TimeSpan shortPeriod, int maxObjectsPerIteration)
		{
			Domain.RuntimeServices.AddRuntimeService(RuntimeServiceName, typeof(FtIndexerService), new LuceneFtIndexer(period, shortPeriod, maxObjectsPerIteration));
		}

		public override void StartBackgroundIndexing(int maxObjectsPerIteration)
		{
			Domain.RuntimeServices.AddRuntimeService(RuntimeServiceName, typeof(FtIndexerService), new LuceneFtIndexer(maxObjectsPerIteration));
		}

		public override void StopBackgroundIndexing()
		{
			Domain.RuntimeServices.RemoveRuntimeService(RuntimeServiceName);
		}

		/// <summary>
		/// Chooses the field and analyzer from the culture: culture "en" gives "Content-en" with
		/// the "en" analyzer or the default; no culture gives "Content-Any" with the default, or
		/// throws when GenerateAnyCultureFields is false. Rank ordering sorts by score, and Top
		/// above zero limits the hit count; the searcher is closed in the finally block.
		/// </summary>
		public override FtsResult ExecuteQuery(Session session, FtsCondition ftsCondition)
		{
			IndexSearcher searcher = null;
			try {
				string fieldName = "Content";
				LuceneAnalyzer analyzer = analyzers.DefaultAnalyzer;
				Culture culture = ftsCondition.Culture;
				if (culture != null) {
					fieldName = fieldName + "-" + culture.Name;
					analyzer = analyzers[culture.Name];
					if (analyzer == null) {
						analyzer = analyzers.DefaultAnalyzer;
					}
				}
				else if (!generateAnyCultureFields) {
					throw new DataObjectsDotNetException(string.Format(@"Cannot use {0} field because FtTypeIDFieldName  is set to false. Use ""condition"" search mode or turn on option FtTypeIDFieldName or use textsearch with ""within any culture"" clause.", fieldName + "-Any"));
				}
				else {
					fieldName = fieldName + "-Any";
					analyzer = analyzers.DefaultAnalyzer;
				}

				// Opens an existing index without creating one.
				searcher = new IndexSearcher(GetIndexDirectory(false));
				Query query = FtsConditionTranslator.TranslateFtsCondition(fieldName, analyzer, ftsCondition, session);
				Hits hits = null;
				TopDocs topDocs = null;
				Sort sort;
				if (ftsCondition.OrderByRank) {
					sort = new Sort(SortField.FIELD_SCORE);
					if (ftsCondition.Top > 0) {
						topDocs = searcher.Search(query, null, ftsCondition.Top, sort);
					}
					else {
						hits = searcher.Search(query, null, sort);
					}
				}
				else {
					if (ftsCondition.Top > 0) {
						topDocs = searcher.Search(query, null, ftsCondition.Top);
					}
					else {
						hits = searcher.Search(query);
					}
				}
				FtsResultEntry[] result = null;
				// Holds the IDs already taken. Only the first hit for an ID fills the next slot, and
				// the array is then cut to the slots filled; the stored value is never read.
				Hashtable takenIds = new Hashtable();
				// For five hits with IDs 1, 2, 1, 3, 2, count ends at 3 and the entries hold 1, 2
				// and 3 in hit order.
				int count = 0;
				if (hits != null) {
					result = new FtsResultEntry[hits.Length()];
					for (int i = 0; i < hits.Length(); i++) {
						Document document = hits.Doc(i);
						// The stored "ID" field is parsed as a long; several Lucene documents may
						// share one ID, which is why IDs are checked against takenIds.
						long id = long.Parse(document.GetValues("ID")[0]);
						if (!takenIds.Contains(id)) {
							takenIds[id] = takenIds;
							result[count].ID = id;
							result[count].Rank = hits.Score(i);
							count++;
						}
					}
				}
				else if (topDocs != null) {
					result = new FtsResultEntry[topDocs.scoreDocs.Length];
					for (int i = 0; i < topDocs.scoreDocs.Length; i++) {
						Document document = searcher.Doc(topDocs.scoreDocs[i].doc);
						long id = long.Parse(document.GetValues("ID")[0]);
						if (!takenIds.Contains(id)) {
							takenIds[id] = takenIds;
							result[count].ID = id;
							result[count].Rank = topDocs.scoreDocs[i].score;
							count++;
						}
					}
				}
				if (count < result.Length) {
					FtsResultEntry[] taken = new FtsResultEntry[count];
					Array.Copy(result, taken, count);
					result = taken;
				}
				return new FtsResult(result);
			}
			finally {
				if (searcher != null) {
					searcher.Close();
				}
			}
		}

		/// <summary>
		/// Reuses an existing index when the directory opens as one and the mode is not Recreate;
		/// otherwise deletes the directory and marks every FtRecord row unindexed. A missing
		/// directory then gets a new empty index.
		/// </summary>
		protected override void UpdateIndex(DomainUpdateMode domainUpdateMode)
		{
			string path = IndexPath;
			// A plain file at the index path stops the update, since the index needs a directory
			// there.
			if (System.IO.File.Exists(path)) {
				throw new DataObjectsDotNetException(string.Format("There is a file with name \"{0}\", while Lucene indexer expects a directory.", path));
			}
			global::Lucene.Net.Index.IndexReader indexReader = null;
			if (System.IO.Directory.Exists(path) && domainUpdateMode != DomainUpdateMode.Recreate) {
				try {
					// Any failure to open leaves indexReader null, which is handled like a missing
					// index.
					indexReader = global::Lucene.Net.Index.IndexReader.Open(path);
				}
				catch {}
			}
			try {
				if (indexReader == null) {
					// The literal matches the database's boolean representation, false or 0.
					string unindexedState = Domain.DriverInfo.SupportsRealBoolean ? "false" : "0";
					if (System.IO.Directory.Exists(path)) {
						System.IO.Directory.Delete(path, true);
					}
					global::DataObjects.NET.ObjectModel.Type ftrType = Domain.Types[typeof(FtRecord)];
					PrimitiveField field = (PrimitiveField)ftrType.Fields["IsIndexed"];
					using (IDbConnection connection = Domain.Driver.CreateConnection()) {
						connection.Open();
						using (IDbCommand command = connection.CreateCommand()) {
							// The statement has no WHERE clause, so it resets IsIndexed on all
							// FtRecord rows.
							command.CommandText = "Update " + ftrType.DatabaseRelationDescriptor.Table.FullQuotedName
							                      + " set " + field.DatabaseRelationDescriptor.ColumnSets[0].Column.QuotedName
							                      + " = " + unindexedState;
							command.ExecuteNonQuery();
						}
					}
				}
			}
			finally {
				if (indexReader != null) {
					try {
						indexReader.Close();
					}
					catch {}
				}
			}
			// True after a rebuild deleted the directory or when the path never existed; a reused
			// index is left alone.
			if (!System.IO.Directory.Exists(path)) {
				global::Lucene.Net.Index.IndexWriter indexWriter = null;
				try {
					try {
						indexWriter = new global::Lucene.Net.Index.IndexWriter(path, Analyzers.Analyzer, true);
					}
					catch  {}
				}
				finally {
					if (indexWriter != null) {
						try {
							indexWriter.Close();
						}
						catch  {}
					}
				}
			}
        }

		/// <summary>
		/// Sets defaults first, then applies each connection parameter in turn, so a parameter
		/// overrides its default.
		/// </summary>
		public LuceneFtsDriver(ConnectionInfo ftsConnectionInfo, Domain domain) : base(ftsConnectionInfo, domain)
		{
			useRam = false;
			
			indexPath = ".";
			generateAnyCultureFields = true;
			maxFieldLength = 10000;
			maxMergeDocs = IndexWriter.DEFAULT_MAX_MERGE_DOCS;
			mergeFactor = 10;
			minMergeDocs = IndexWriter.DEFAULT_MIN_MERGE_DOCS;

			indexOptimizationPeriod = TimeSpan.FromDays(1);
			lastIndexOptimizationTime = DateTime.UtcNow;
			isIndexOptimizationRunning = false;

			ftsConditionTranslator = new LuceneFtsConditionTranslator(this);

			analyzers = new LuceneAnalyzerCollection(this);
			// The empty-name StandardAnalyzer is the default until a DefaultAnalyzer parameter
			// replaces it.
			analyzers.Add(new LuceneAnalyzer("", new StandardAnalyzer()));
			for (int index = 0; index < ftsConnectionInfo.Params.Count; ++index) {
				String key = ftsConnectionInfo.Params.GetKey(index);
				String[] values = ftsConnectionInfo.Params.GetValues(index);
				
                // A key given twice or with no value stops construction.
                if ((values == null) || (values.Length != 1))
					throw new InvalidOperationException("Each parameter should be specified once.");

				String value = values[0];
				
				string culture = null;
				// Splits at the first dash: "Analyzer-en" gives key "Analyzer" and culture "en".
				int cultureIndex = key.IndexOf('-');
				if (cultureIndex != -1) {
					culture = key.Substring(cultureIndex + 1);
					key = key.Substring(0, cultureIndex);
				}
				// Keys that match no case are ignored; UseRamDirectory and the numeric settings
				// accept a culture suffix and ignore it.
				switch (key) {
					case IndexPathParameterName:
						if (culture != null) {
							throw new InvalidOperationException(string.Format("Parameter \"{0}\" can't be specified with culture suffix.", key));
						}
						indexPath = value;
						break;

					case GenerateAnyCultureFieldsParameterName:
						if (culture != null) {
							throw new InvalidOperationException(string.Format("Parameter {0} cannot be specified with a culture.", key));
						}
						generateAnyCultureFields = bool.Parse(value);
						break;

					case UseRamDirectoryParameterName:
						useRam = bool.Parse(value);
						break;

					case DefaultAnalyzerParameterName: {
						if (culture != null) {
							throw new InvalidOperationException(string.Format("Parameter \"{0}\" can't be specified with culture suffix.", key));
						}
						// Needs a full type name; the type must derive from Analyzer or the cast
						// throws.
						System.Type type = GetType(value);
						if (type == null) {
							throw new InvalidOperationException(string.Format("Analyzer \"{0}\" isn't found.", value));
						}
						Analyzer analyzer = (Analyzer)Activator.CreateInstance(type);
						if (analyzer == null) {
							throw new InvalidOperationException(string.Format("Analyzer \"{0}\" isn't found.", value));
						}
						analyzers.DefaultAnalyzer = new LuceneAnalyzer("", analyzer);
						break;
					}

					case AnalyzerParameterName: {
						if (culture == null) {
							throw new InvalidOperationException(string.Format("Parameter \"{0}\" can't be specified without a culture suffix.", key));
						}
						System.Type type = GetType(value);
						if (type == null) {
							throw new InvalidOperationException(string.Format("Analyzer \"{0}\" isn't found.", value));
						}
						Analyzer analyzer = (Analyzer)Activator.CreateInstance(type);
						if (analyzer == null) {
							throw new InvalidOperationException(string.Format("Analyzer \"{0}\" isn't found.", value));
						}
						// Registers the analyzer under the suffix culture name, which ExecuteQuery
						// looks up by Culture.Name.
						analyzers.Add(new LuceneAnalyzer(culture, analyzer));
						break;
					}

					case IndexOptimizationPeriodParameterName:
						if (culture != null) {
							throw new InvalidOperationException(string.Format("Parameter \"{0}\" can't be specified with culture suffix.", key));
						}
						// The value is in minutes: "90" gives 1.5 hours.
						indexOptimizationPeriod = TimeSpan.FromMinutes(double.Parse(value));
						break;

					case MaxFieldLengthParameterName:
						maxFieldLength = int.Parse(value);
						break;

					case MinMergeDocsParameterName:
						minMergeDocs = int.Parse(value);
						break;

					case MergeFactorParameterName:
						mergeFactor = int.Parse(value);
						break;

					case MaxMergeDocsParameterName:
						maxMergeDocs = int.Parse(value);
						break;
				}
			}
		}

	    /// <summary>
	    /// Returns the first match in the order loaded assemblies are listed, falling back to
	    /// Type.GetType, which may return null.
	    /// </summary>
	    private static System.Type GetType(string value) 
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				System.Type type = assembly.GetType(value);
				if (type != null) {
					return type;
				}
			}
			return System.Type.GetType(value);
		}
	}
}

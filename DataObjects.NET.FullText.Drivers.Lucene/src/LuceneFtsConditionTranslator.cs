/*
 * Builds a Lucene Query for one field and analyzer from an FtsCondition, prefixing a clause on
 * type IDs when a requested type is set. LuceneFtsDriver keeps one translator, whose Driver must
 * be that driver, and ExecuteQuery calls it with the field chosen for the culture.
 */
using System;
using Lucene.Net.Analysis;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;
using DataObjects.NET;
using type = DataObjects.NET.ObjectModel.Type;

namespace DataObjects.NET.FullText.Drivers.Lucene
{
	[CLSCompliant(false)]
	public class LuceneFtsConditionTranslator : MarshalByRefObject
	{
		/// <summary>
		/// The escaped text becomes a quoted phrase with int.MaxValue slop, so its terms may stand
		/// any distance apart.
		/// </summary>
		private const string format = @"(""{0}""~2147483647)";
		private LuceneFtsDriver driver;

		public LuceneFtsDriver Driver
		{
			get { return driver; }
		}

		public virtual Query TranslateFtsCondition(string defaultField, LuceneAnalyzer analyzer, FtsCondition ftsCondition, Session session)
		{
			QueryParser qp = new QueryParser(defaultField, analyzer.Analyzer);
			
			// For a type whose instantiable types have IDs 5 and 7, the text starts as "TypeID:(5
			// OR 7) AND ".
			string queryText = ftsCondition.RequestedType == null ? "" : "TypeID:("+ BuildTypeIdList(ftsCondition.RequestedType)+") AND ";
			switch (ftsCondition.Mode) {
				case FtsMode.Condition:
					if (ftsCondition.Culture != session.Culture) {
						throw new InvalidOperationException("Culture can't be specified for \"FtsMode.Condition\" queries on Lucene.");
					}
					// The condition is passed unescaped, so it may use full Lucene query syntax.
					queryText += "(" + ftsCondition.Condition + ")";
					break;

				case FtsMode.ContainsPhrase:
					queryText += string.Format(format, QueryParser.Escape(ftsCondition.Condition));
					break;

				case FtsMode.LikeExpression:
					throw new InvalidOperationException("FtsMode.LikeExpression isn't supported by Lucene driver.");
			}

			return qp.Parse(queryText);
		}
		
		private string BuildTypeIdList(type rootType)
		{
			// Includes every instantiable type assignable to the root, so subtypes match too.
			type[] types = rootType.GetAssignableInstantiatibleTypes();
			string[] typeIds = new string[types.Length];
			for (int i = 0, length = typeIds.Length; i < length; i++) {
				typeIds[i] = types[i].ID.ToString();
			}
			return string.Join(" OR ", typeIds);
		}

		public LuceneFtsConditionTranslator(LuceneFtsDriver driver)
		{
			this.driver = driver;
		}
	}
}

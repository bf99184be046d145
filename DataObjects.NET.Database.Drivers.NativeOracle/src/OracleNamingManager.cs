/*
 * Produces database names for columns, view columns and indexes, and applies the framework's
 * naming mode to schema nodes. A column whose declared field is in its type's full-text index gets
 * an upper-case name with an underscore culture suffix. ApplyNamingMode leaves such columns
 * untouched so that casing survives, while other columns keep the field's case and take a hyphen
 * suffix. Every generated name goes through the base class's ShortenIdentifier, with the suffix
 * length passed where there is a suffix.
 */
using System;
using DO=DataObjects.NET;
using D=DataObjects.NET.DatabaseModel;
using O=DataObjects.NET.ObjectModel;
using DataObjects.NET;
using DataObjects.NET.Database;

namespace DataObjects.NET.Database.Drivers.NativeOracle {
	public class OracleNamingManager:NamingManager
	{

		/// <summary>
		/// nastavi jmeno podle nastaveni modu jmenovani
		/// </summary>
		/// <param name="target">D.Serveler, resp D.Database, resp D.Schema, resp D table, resp D.Column nebo D.Index </param>
		public override void ApplyNamingMode(object target) 
		{
			// A null target throws ArgumentNullException and a target that is not an INode throws
			// InvalidOperationException, both before any name is changed.
			if (target == null)
				throw new ArgumentNullException("target");
			
			D.INode node = target as D.INode;
			if (node == null) {
				throw new InvalidOperationException("Target object doesn't support DatabaseModel.INode interface.");
			}

			// Full-text indexed columns and view columns return early, so the base naming mode
			// never rewrites their upper-case names.
			if (target is D.Column) {
				if (IsFullTextIndexedColumn((D.Column)target))
					return;
			} 
			else if (target is D.ViewColumn) {
				if (IsFullTextIndexedColumn((D.ViewColumn)target))
					return;
			}
			node.Name = base.ApplyNamingMode(node.Name);
		}

		/// <param name="column">column</param>
		/// <returns>Generated column name</returns>
		public override string GetColumnName(D.Column column)
		{
			string suffix;

			if (IsFullTextIndexedColumn(column)) {
				// Example: field "Title" with culture suffix "En" gives "TITLE_EN" with suffix
				// length 3, and an empty suffix gives "TITLE" with length 0.
				suffix = (column.CultureSuffix == "" ? "" : ("_" + column.CultureSuffix.ToUpper()));
				return ShortenIdentifier(column.RelatedField.AbsoluteDbName.ToUpper() + suffix, suffix.Length);
			}
			else {
				// The same field in a column outside the full-text index gives "Title-En", keeping
				// the field's case.
				suffix = (column.CultureSuffix == "" ? "" : ("-" + column.CultureSuffix));
				return ShortenIdentifier(column.RelatedField.AbsoluteDbName + suffix, suffix.Length);
			}
		}

		/// <summary>
		/// Uses the same rules as GetColumnName, applied to the view column's related field and
		/// culture suffix.
		/// </summary>
		public override string GetViewColumnName(D.ViewColumn column)
		{
			string suffix;

			if (IsFullTextIndexedColumn(column)) {
				suffix = (column.CultureSuffix == "" ? "" : ("_" + column.CultureSuffix.ToUpper()));
				return ShortenIdentifier(column.RelatedField.AbsoluteDbName.ToUpper() + suffix, suffix.Length);
			}
			else {
				suffix = (column.CultureSuffix == "" ? "" : ("-" + column.CultureSuffix));
				return ShortenIdentifier(column.RelatedField.AbsoluteDbName + suffix, suffix.Length);
			}
		}

		/// <returns>Generated index name</returns> 
		public override string GetIndexName(O.Index index, D.Table table, Culture culture)
		{
			// Example: table "Orders", index "ByDate" and a culture named "en" give
			// "Orders-ByDate-en" with suffix length 3; a null culture drops the suffix.
			string suffix = (culture == null ? "" : ("-" + culture.Name));
			return ShortenIdentifier(table.Name + "-" + index.Name + suffix, suffix.Length);
		}

		protected override string GetIndexName(string proposedName, D.Table table)
		{
			// This overload passes no suffix length to ShortenIdentifier.
			return ShortenIdentifier(table.Name + "-" + proposedName);
		}

		/// <summary>
		/// Returns false when the column, its related field or that field's declared field is null.
		/// Otherwise it returns true only when the declared field appears in the full-text index of
		/// the declared field's type, compared with ==.
		/// </summary>
		private bool IsFullTextIndexedColumn(D.Column c)
		{
			if (c == null)
				return false;

			O.Field field = c.RelatedField;
			if (field == null)
				return false;

			field = field.DeclaredField;
			if (field == null)
				return false;

			O.Index index = field.Type.Indexes.FullTextIndex;
			if (index != null)
				foreach (O.Field f in index.Fields)
					if (f == field)
						return true;

			return false;
		}

		/// <summary>
		/// Performs the same check as the D.Column overload, for view columns.
		/// </summary>
		private bool IsFullTextIndexedColumn(D.ViewColumn c)
		{
			if (c == null)
				return false;

			O.Field field = c.RelatedField;
			if (field == null)
				return false;

			field = field.DeclaredField;
			if (field == null)
				return false;

			O.Index index = field.Type.Indexes.FullTextIndex;
			
			if (index != null)
				foreach (O.Field f in index.Fields)
					if (f == field)
						return true;

			return false;
		}
		
		public OracleNamingManager(Driver driver) : base(driver)
		{
		}
	}
}

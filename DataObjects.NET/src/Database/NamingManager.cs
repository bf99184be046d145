using System;
using System.Text;
using System.Security.Cryptography;
using DO=DataObjects.NET;
using DataObjects.NET;
using DataObjects.NET.Database;
using DM = DataObjects.NET.DatabaseModel;
using TypeInfo = DataObjects.NET.ObjectModel.Type;
using DataObjects.NET.ObjectModel;
using AssemblyInfo = System.Reflection.Assembly;
using CD = System.ComponentModel.Design;

namespace DataObjects.NET.Database
{
	#region NamingManager

	/// <summary>
	/// Class for helping with database objects naming.
	/// </summary>
	public abstract class NamingManager : StatelessUtilityBase
	{
		/// <summary>
		/// The suffix for the <see cref="TypeId"/> column.
		/// </summary>
		public const string TypeIdSuffix = "$TypeId";
		
		/// <summary>
		/// Appended to every view name and kept through shortening, so view names end differently
		/// from the matching table names.
		/// </summary>
		private const string ViewSuffix = "-View";

		/// <summary>
		/// One MD5 instance, created in the constructor, hashes every name this manager shortens.
		/// The same source string always yields the same hash, so a long name shortens the same way
		/// each time.
		/// </summary>
		private HashAlgorithm hashAlgorithm;
		private DomainNamingMode schemaObjectsNamingMode;
		private bool schemaObjectsNamingModeIsComputed;
		private string identifierPrefix;
		private string recyclerIdentifierPrefix;

		/// <summary>
		/// The longest partition differential name GetPartitionName accepts. It is fixed in the
		/// constructor as IdentifierLength / 2 - 10, so 128 gives 54.
		/// </summary>
		internal readonly int DifferentialNameMaxLength;

		/// <summary>
		/// Gets naming mode of domain to which this manager belongs.<br />
		/// Must be <see cref="DataObjects.NET.StorageSettings">StorageSettings</see>.<see cref="DataObjects.NET.StorageSettings.DomainNamingMode">DomainNamingMode</see> value if the domain is already built.
		/// </summary>
		public DomainNamingMode NamingMode {
			// Read from the domain configuration on every call. SchemaObjectsNamingMode, by
			// contrast, caches its first result.
			get { return Driver.Domain.Configuration.NamingMode; }
		}

		/// <summary>
		/// Gets <see cref="DataObjects.NET.StorageSettings.DomainNamingMode">DomainNamingMode</see> of the schema objects (tables, views, columns, constraints etc.),
		/// that are computed based upon the current <see cref="NamingMode"/>.
		/// </summary>
		public DomainNamingMode SchemaObjectsNamingMode {
			get {
				// Computed once. Later changes to the configured naming mode do not reach schema
				// object names built by this instance.
				if (schemaObjectsNamingModeIsComputed) return schemaObjectsNamingMode;
				
				// Only the namespace-related flags survive this mask. The case, hyphen and dot
				// flags are applied separately by ApplyNamingMode.
				const DomainNamingMode mask = DomainNamingMode.Default 
					| DomainNamingMode.UseOnlyTypeNames 
					| DomainNamingMode.UseNamespaces 
					| DomainNamingMode.UseNamespaceHashes;

				// The name builders switch on exact values of this result. A mode combining two of
				// these flags matches no case and adds no namespace part.
				schemaObjectsNamingMode = NamingMode & mask; 
				schemaObjectsNamingModeIsComputed = true;

				return schemaObjectsNamingMode;
			}
		}

		/// <summary>
		/// Gets <see cref="DataObjects.NET.StorageSettings.IdentifierPrefix">IdentifierPrefix</see> for the domain to which
		/// this manager belongs. 
		/// </summary>
		public string IdentifierPrefix {
			get {
				// Null doubles as "not yet computed", so a result that is itself null is
				// recomputed on each call.
				if (identifierPrefix != null) return identifierPrefix;
				
				// The configured prefix passes through the same case, hyphen and dot rules as
				// every other identifier.
				identifierPrefix = ApplyNamingMode(Driver.Domain.Configuration.IdentifierPrefix);
				return identifierPrefix;
			}
		}

		#region Name automation methods

		/// <summary>
		/// Gets <see cref="DataObjects.NET.Database.Driver.RecyclerIdentifierPrefix"/>.
		/// </summary>
		public string RecyclerIdentifierPrefix {
			get {
				// Cached on the first non-null result, like IdentifierPrefix.
				if (recyclerIdentifierPrefix != null) return recyclerIdentifierPrefix;
				recyclerIdentifierPrefix = ApplyNamingMode(Driver.Domain.Configuration.RecyclerIdentifierPrefix);
				return recyclerIdentifierPrefix;
			}
		}

		/// <summary>
		/// Changes passed string in accordance with <see cref="NamingMode"/>.
		/// </summary>
		/// <param name="identifier">Identifier to change.</param>
		/// <returns>Changed string.</returns>
		public virtual string ApplyNamingMode(string identifier) 
		{
			// Reads the full configured mode, not SchemaObjectsNamingMode, because the case and
			// character flags are exactly the ones that mask removes.
			DomainNamingMode mode = Driver.Domain.Configuration.NamingMode;			
			// Uppercase wins when both Uppercase and Lowercase are set, and the replacements below
			// run either way. Example with Uppercase and NoDots: "My.Table-1" becomes
			// "MY_TABLE-1".
			if ((mode & DomainNamingMode.Uppercase) != 0) 
				// Uppercase
				identifier = identifier.ToUpper();
			else if ((mode & DomainNamingMode.Lowercase) != 0) 
				// Lowercase
				identifier = identifier.ToLower();
			// Hyphens and dots both map to '_', so with both flags set "a-b.c" becomes "a_b_c",
			// whatever the order of these two steps.
			if ((mode & DomainNamingMode.NoHyphens) != 0) 
				// Replace hyphens with underscore char
				identifier = identifier.Replace('-', '_');
			if ((mode & DomainNamingMode.NoDots) != 0) 
				// Replace dots with underscore char
				identifier = identifier.Replace('.', '_');
			return identifier;
		}

		/// <summary>
		/// Changes passed schema object name in accordance with <see cref="NamingMode"/>.
		/// </summary>
		/// <param name="target">Object to change.</param>
		public virtual void ApplyNamingMode(object target) 
		{
			if (target == null) 
				throw new ArgumentNullException("target");
			// Only DatabaseModel.INode targets can be renamed; anything else throws instead of
			// being ignored.
			DatabaseModel.INode node = target as DatabaseModel.INode;
			if (node == null)
				throw new InvalidOperationException("Target object doesn't support DatabaseModel.INode interface.");
			// Renames the node in place, reading and writing the same Name property.
			node.Name = ApplyNamingMode(node.Name);
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.DatabaseModel.Table">Table</see> name.
		/// </summary>
		/// <param name="table">Table to process name for.</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.Table">Table</see> name.</returns>
		public virtual string GetTableName(DatabaseModel.Table table) 
		{
			// A table tied to a type is named after that type. Otherwise it is treated as a field
			// table, and RelatedField must be set.
			if (table.RelatedType != null) 
			{
				// Type table
				TypeInfo tableType = table.RelatedType;
				string namespaceIdentifier = "";
				switch (this.SchemaObjectsNamingMode) 
				{
					case DomainNamingMode.Default:
						// Default mode inserts the domain's namespace synonym as it is, with no
						// leading hyphen. A namespace without a synonym contributes nothing.
						namespaceIdentifier = Driver.Domain.GetNamespaceSynonym(tableType.SourceType.Namespace);
						if (namespaceIdentifier == null)
							namespaceIdentifier = "";
						break;
					case DomainNamingMode.UseNamespaces:
						// Example: namespace "Shop.Sales" gives "-Shop-Sales".
						namespaceIdentifier = "-" + tableType.SourceType.Namespace.Replace('.', '-');
						break;
					case DomainNamingMode.UseNamespaceHashes:
						// Takes the first hashSize (4) hex digits of the namespace's string hash
						// code, prefixed with a hyphen.
						namespaceIdentifier = "-" + tableType.SourceType.Namespace.GetHashCode().ToString("x").Substring(0, hashSize);
						break;
					case DomainNamingMode.UseOnlyTypeNames:
						// No namespace part is added, so DbName alone has to keep type names
						// apart.
						break;
				}
				// Example with prefix "do", DbName "Order" and UseNamespaces for "Shop.Sales":
				// "doOrder-Shop-Sales". It is shortened only if longer than IdentifierLength.
				return ShortenIdentifier(IdentifierPrefix + tableType.DbName + namespaceIdentifier);
			}
			// Field table
			TypeInfo fieldType = table.RelatedField.Type;
			// Field tables take their namespace part from RelatedField.Type, using the same rules
			// as type tables.
			string fieldNamespaceIdentifier = "";
			switch (this.SchemaObjectsNamingMode) 
			{
				case DomainNamingMode.Default:
					fieldNamespaceIdentifier = Driver.Domain.GetNamespaceSynonym(fieldType.SourceType.Namespace);
					if (fieldNamespaceIdentifier == null)
						fieldNamespaceIdentifier = "";
					break;
				case DomainNamingMode.UseNamespaces:
					fieldNamespaceIdentifier = "-" + fieldType.SourceType.Namespace.Replace('.', '-');
					break;
				case DomainNamingMode.UseNamespaceHashes:
					fieldNamespaceIdentifier = "-" + fieldType.SourceType.Namespace.GetHashCode().ToString("x").Substring(0, hashSize);
					break;
				case DomainNamingMode.UseOnlyTypeNames:
					break;
			}
			// An empty culture suffix adds nothing; otherwise it is joined with a hyphen, so "En"
			// gives "-En".
			string cultureSuffix = (table.CultureSuffix == "") ? "" : "-" + table.CultureSuffix;
			// The name is type part + namespace part + "-" + the field's AbsoluteDbName + culture
			// suffix. The last cultureSuffix.Length + 4 characters are kept verbatim when
			// shortening, so with "-En" the final 7 characters survive.
			return ShortenIdentifier(IdentifierPrefix + fieldType.DbName + fieldNamespaceIdentifier + "-" + table.RelatedField.AbsoluteDbName + cultureSuffix, cultureSuffix.Length + 4);
		}

		/// <summary>
		/// Gets quoted name of an <see cref="DataObjects.NET.ObjectModel.Field">Field's</see> generator.
		/// </summary>
		/// <param name="field">Field to process generator's name for.</param>
		/// <returns>Generator's name.</returns>
		public virtual string GetGeneratorName(ObjectModel.Field field) 
		{
			// 12 is the length of "$IdGenerator", so the marker survives shortening and the hash
			// replaces part of the type and field names.
			return ShortenIdentifier(IdentifierPrefix + field.Type.AbsoluteDbName + field.AbsoluteDbName + "$IdGenerator", 12);
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.DatabaseModel.Partition">Partition's</see> name.
		/// </summary>
		/// <param name="partition">Partition to process name for.</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.Partition">Partition</see> name.</returns>
		public virtual string GetPartitionName(DatabaseModel.Partition partition) 
		{
			string differentialName = partition.DifferentialName;
			// Differential names are never shortened. One longer than DifferentialNameMaxLength
			// throws ArgumentException.
			if (differentialName.Length>this.DifferentialNameMaxLength) {
				throw new ArgumentException(string.Format("The partition name \"{0}\" is too long.\nThe maximal length is {1}", differentialName, this.DifferentialNameMaxLength));
			}

			DatabaseModel.Table table = partition.Table;
			
			string cultureSuffix = (table.CultureSuffix == "") ? "" : "-" + table.CultureSuffix;
			// The table part may use IdentifierLength minus the table's PartitionDiffNameMaxLength
			// minus one for "$". For example, 128 - 54 - 1 = 73 characters leaves room for "$"
			// plus a 54-character differential name. The last cultureSuffix.Length characters of
			// the table name are kept through shortening.
			string prefix = ShortenIdentifier(table.Name,
				this.Driver.Info.IdentifierLength -
				table.PartitionDiffNameMaxLength - 1,
				cultureSuffix.Length);
			// Example: table name "Orders" with differential name "P1" gives "Orders$P1".
			return prefix+"$"+differentialName;
		}

		/// <summary>
		/// Gets name of the table's <see cref="DataObjects.NET.DatabaseModel.Partitioning.Function">Function</see>.
		/// </summary>
		/// <param name="table">Table to process partition function name for.</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.Partitioning.Function">Function</see> name.</returns>
		public virtual string GetPartitionFunctionName(DatabaseModel.Table table) 
		{
			// Example: schema "dbo" and table "Orders" give "PF_dbo_Orders".
			return "PF_"+table.Schema.Name+"_"+table.Name;
		}	
		
		/// <summary>
		/// Gets name of the table's <see cref="DataObjects.NET.DatabaseModel.Partitioning.Scheme">Scheme</see>.
		/// </summary>
		/// <param name="table">Table to process partition scheme name for.</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.Partitioning.Scheme">Scheme</see> name.</returns>
		public virtual string GetPartitionSchemaName(DatabaseModel.Table table) 
		{
			// Example: schema "dbo" and table "Orders" give "PS_dbo_Orders".
			return "PS_"+table.Schema.Name+"_"+table.Name;
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.DatabaseModel.View">View</see>  name.
		/// </summary>
		/// <param name="view">View to process name for.</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.View">View</see> name.</returns>
		public virtual string GetViewName(DatabaseModel.View view) 
		{
			// Views follow the same type and field naming rules as tables, plus the "-View"
			// ending.
			if (view.RelatedType != null) {
				// Type view
				TypeInfo viewType = view.RelatedType;
				string namespaceIdentifier = "";
				switch (this.SchemaObjectsNamingMode) {
					case DomainNamingMode.Default:
						namespaceIdentifier = Driver.Domain.GetNamespaceSynonym(viewType.SourceType.Namespace);
						if (namespaceIdentifier == null)
							namespaceIdentifier = "";
						break;
					case DomainNamingMode.UseNamespaces:
						namespaceIdentifier = "-" + viewType.SourceType.Namespace.Replace('.', '-');
						break;
					case DomainNamingMode.UseNamespaceHashes:
						namespaceIdentifier = "-" + viewType.SourceType.Namespace.GetHashCode().ToString("x").Substring(0, hashSize);
						break;
					case DomainNamingMode.UseOnlyTypeNames:
						break;
				}
				// ViewSuffix.Length keeps "-View" at the end after shortening.
				return ShortenIdentifier(IdentifierPrefix + viewType.DbName + namespaceIdentifier + ViewSuffix, ViewSuffix.Length);
			}
			// Field view
			TypeInfo fieldType = view.RelatedField.Type;
			string fieldNamespaceIdentifier = "";
			switch (this.SchemaObjectsNamingMode) {
				case DomainNamingMode.Default:
					fieldNamespaceIdentifier = Driver.Domain.GetNamespaceSynonym(fieldType.SourceType.Namespace);
					if (fieldNamespaceIdentifier == null)
						fieldNamespaceIdentifier = "";
					break;
				case DomainNamingMode.UseNamespaces:
					fieldNamespaceIdentifier = "-" + fieldType.SourceType.Namespace.Replace('.', '-');
					break;
				case DomainNamingMode.UseNamespaceHashes:
					fieldNamespaceIdentifier = "-" + fieldType.SourceType.Namespace.GetHashCode().ToString("x").Substring(0, hashSize);
					break;
				case DomainNamingMode.UseOnlyTypeNames:
					break;
			}
			string cultureSuffix = (view.CultureSuffix == "") ? "" : "-" + view.CultureSuffix;
			// The culture suffix and "-View" stay together at the end. With "-En", the last 8
			// characters are kept through shortening.
			return ShortenIdentifier(IdentifierPrefix + fieldType.DbName + fieldNamespaceIdentifier + "-" + view.RelatedField.AbsoluteDbName + cultureSuffix + ViewSuffix, cultureSuffix.Length + ViewSuffix.Length);
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.DatabaseModel.Column">Column</see>  name.
		/// </summary>
		/// <param name="column">Column to process name for.</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.Column">Column</see> name.</returns>
		public virtual string GetColumnName(DatabaseModel.Column column) 
		{
			string cultureSuffix = (column.CultureSuffix == "") ? "" : "-" + column.CultureSuffix;
			// Column names carry no identifier prefix or namespace, only the field's
			// AbsoluteDbName and the culture suffix.
			return ShortenIdentifier(column.RelatedField.AbsoluteDbName + cultureSuffix, cultureSuffix.Length);
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.DatabaseModel.Column">Column</see>  name.
		/// </summary>
		/// <param name="column">Column to process name for.</param>
		/// <param name="suffix">Something to add in the end of the name.</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.Column">Column</see> name.</returns>
		public virtual string GetColumnName(DatabaseModel.Column column, string suffix) 
		{
		    // A null suffix is treated as empty.
		    if (suffix == null)
				suffix = "";
			// The culture suffix goes before the caller's suffix. For example, field "Title",
			// culture "En" and suffix "$Old" give "Title-En$Old".
			if (column.CultureSuffix != "")
				suffix = "-" + column.CultureSuffix + suffix;
			// Both suffixes together form the protected tail during shortening.
			return ShortenIdentifier(column.RelatedField.AbsoluteDbName + suffix, suffix.Length);
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.DatabaseModel.ViewColumn">ViewColumn</see>  name.
		/// </summary>
		/// <param name="column">Column to process name for.</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.ViewColumn">ViewColumn</see> name.</returns>
		public virtual string GetViewColumnName(DatabaseModel.ViewColumn column) 
		{
			string cultureSuffix = (column.CultureSuffix == "") ? "" : "-" + column.CultureSuffix;
			// Same rules as GetColumnName.
			return ShortenIdentifier(column.RelatedField.AbsoluteDbName + cultureSuffix, cultureSuffix.Length);
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.DatabaseModel.ViewColumn">ViewColumn</see>  name.
		/// </summary>
		/// <param name="column">Column to process name for.</param>
		/// <param name="suffix">Something to add in the end of the name</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.ViewColumn">ViewColumn</see> name.</returns>
		public virtual string GetViewColumnName(DatabaseModel.ViewColumn column, string suffix) 
		{
			// Same rules as the column overload with a suffix.
			if (suffix == null)
				suffix = "";
			if (column.CultureSuffix != "")
				suffix = "-" + column.CultureSuffix + suffix;
			return ShortenIdentifier(column.RelatedField.AbsoluteDbName + suffix, suffix.Length);
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.DatabaseModel.ViewLayerColumn">ViewLayerColumn</see>  name.
		/// </summary>
		/// <param name="column">Column to process name for.</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.ViewLayerColumn">ViewLayerColumn</see> name.</returns>
		public virtual string GetViewLayerColumnName(DataObjects.NET.DatabaseModel.ViewLayerColumn column) 
		{
			string cultureSuffix = (column.CultureSuffix == "") ? "" : "-" + column.CultureSuffix;
			// Same rules as GetColumnName.
			return ShortenIdentifier(column.RelatedField.AbsoluteDbName + cultureSuffix, cultureSuffix.Length);
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.DatabaseModel.ViewLayerColumn">ViewLayerColumn</see>  name.
		/// </summary>
		/// <param name="column">Column to process name for.</param>
		/// <param name="suffix">Something to add in the end of the name</param>
		/// <returns><see cref="DataObjects.NET.DatabaseModel.ViewLayerColumn">ViewLayerColumn</see> name.</returns>
		public virtual string GetViewLayerColumnName(DataObjects.NET.DatabaseModel.ViewLayerColumn column, string suffix) 
		{
			// Same rules as the column overload with a suffix.
			if (suffix == null)
				suffix = "";
			if (column.CultureSuffix != "")
				suffix = "-" + column.CultureSuffix + suffix;
			return ShortenIdentifier(column.RelatedField.AbsoluteDbName + suffix, suffix.Length);
		}

		/// <summary>
		/// Gets quoted <see cref="DataObjects.NET.ObjectModel.Index">Index</see> name.
		/// </summary>
		/// <param name="index">Index to process name for.</param>
		/// <param name="table">Table that contains that <see cref="DataObjects.NET.ObjectModel.Index">Index</see>.</param>
		/// <param name="culture">Culture which cultureable <see cref="DataObjects.NET.DatabaseModel.Column">Column</see>
		/// is being indexed by <see cref="DataObjects.NET.ObjectModel.Index">Index</see>
		/// (<see langword="null"/> if index is not for cultureable columns).</param>
		/// <returns><see cref="DataObjects.NET.ObjectModel.Index">Index</see> name.</returns>
		public virtual string GetIndexName(ObjectModel.Index index, DM.Table table, Culture culture) 
		{			
			// A null culture means an index over non-cultureable columns, and it adds no suffix.
			string cultureSuffix = (culture == null) ? "" : "-" + culture.Name;
			// Index.Name is used as it is, without identifier prefix or table name.
			return ShortenIdentifier(index.Name + cultureSuffix, cultureSuffix.Length);
		}

		/// <summary>
		/// Gets database indexes name by database generated name reserved for workarounds needs.
		/// </summary>
		/// <param name="proposedName">Proposed index name.</param>
		/// <param name="table">Table that contains <see cref="DataObjects.NET.ObjectModel.Index">Index</see>.</param>
		/// <returns><see cref="DataObjects.NET.ObjectModel.Index">Index</see> name.</returns>
		protected internal virtual string GetIndexName(string proposedName, DM.Table table) {
			// The proposed name is only length-limited; no naming mode or prefix is applied.
			return ShortenIdentifier(proposedName);
		}
		
		/// <summary>
		/// Gets quoted name of the primary key for table.
		/// </summary>
		/// <param name="tableName">Table name to process primary key for.</param>
		/// <returns>Primary key name.</returns>
		public virtual string GetPrimaryKeyName(string tableName) 
		{
			// "PK_" is part of the shortened source, so it stays at the front and any hash
			// replaces the end of the table name.
			return ShortenIdentifier("PK_" + tableName);
		}

		/// <summary>
		/// Gets quoted name of the fulltext base index for table.
		/// </summary>
		/// <param name="tableName">Table name to process primary key for.</param>
		/// <returns>Fulltext base index name.</returns>
		public virtual string GetFullTextBaseIndexName(string tableName) {
			return ShortenIdentifier("FTB_" + tableName);
		}

		/// <summary>
		/// Gets quoted name of the foreign key constraint for column.
		/// </summary>
		/// <param name="column">Column that reference constraint to process for.</param>
		/// <returns>Constraint name.</returns>
		public virtual string GetForeignKeyConstraintName(DM.Column column) 
		{
			// Example: table "Orders" and column "Customer" give "FK_Orders_Customer".
			return ShortenIdentifier("FK_" + column.Table.Name + "_" + column.Name);
		}

		/// <summary>
		/// Shortens <see cref="Identifier">Identifier</see> to <see cref="Driver">Driver</see>.IdentifierLength characters length.
		/// </summary>
		/// <param name="source">Identifier to shorten.</param>
		public virtual string ShortenIdentifier(string source) 
		{
			// No protected tail: an overlong name keeps its first IdentifierLength - 8 characters,
			// followed by the 8-character hash.
			return ShortenIdentifier(source, 0);
		}

		/// <summary>
		/// Shortens <see cref="Identifier">Identifier</see> to <see cref="Driver">Driver</see>.IdentifierLength characters length.
		/// </summary>
		/// <param name="source">Identifier to shorten.</param>
		/// <param name="suffixLength">Length of the identifier part that must be shortened last.</param>
		public virtual string ShortenIdentifier(string source, int suffixLength) 
		{
			// The limit comes from Driver.Info.IdentifierLength, which is 128 for the MSSQL
			// driver.
			return ShortenIdentifier(source, this.Driver.Info.IdentifierLength, suffixLength);
		}

		/// <summary>
		/// Shortens <see cref="Identifier">Identifier</see> to <paramref name="suffixLength"/> characters length.
		/// </summary>
		/// <param name="source">Identifier to shorten.</param>
		/// <param name="maxLength">Maximal resulting <see cref="Identifier">Identifier</see> length.</param>
		/// <param name="suffixLength">Length of the identifier part that must be shortened last.</param>
		public virtual string ShortenIdentifier(string source, int maxLength, int suffixLength)
		{
			// Null passes through unchanged.
			if(source == null)
				return null;
			// Names within the limit are returned as they are, without a hash.
			if (source.Length <= maxLength)
				return source;
			
			string hash = ComputeHash(source);
			// Example: a 200-character source with maxLength 128 and suffixLength 7 keeps its
			// first 113 characters, then 8 hash characters, then its last 7, for 128 in total.
			// maxLength must be at least 8 + suffixLength, or Substring throws
			// ArgumentOutOfRangeException.
			string prefixPart = source.Substring(0, maxLength - hash.Length - suffixLength);
			// Because source.Length exceeds maxLength here, the kept tail never overlaps the kept
			// prefix.
			string suffixPart = source.Substring(source.Length - suffixLength, suffixLength);
			// The hash covers the whole source, so long names that differ only in their dropped
			// middle still differ unless their hashes collide.
			return prefixPart + hash + suffixPart;
		}

		internal protected virtual string ComputeHash(string source) {
			// MD5 over the UTF-8 bytes; only the first 4 of its 16 bytes are used.
			byte[] hash = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(source));
			// Always 8 lowercase hex characters, which ShortenIdentifier takes into account
			// through hash.Length.
			return string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", hash[0], hash[1], hash[2], hash[3]);
		}
		#endregion
		
		/// <summary>
		/// Gets name of the table for keeping domain-specific options.
		/// </summary>
		public string GetSysInfoTableName() {
			// The naming mode is applied over the whole name, so the literal part follows the same
			// case rules. The result is not shortened.
			return ApplyNamingMode(IdentifierPrefix + "SysInfo");
		}

		/// <summary>
		/// Gets name of the table for keeping domain mapping of CLI types.
		/// </summary>
		public string GetSysTypesTableName() {
			return ApplyNamingMode(IdentifierPrefix + "SysTypes");
		}

		/// <summary>
		/// Gets name of the table for keeping domain metadata.
		/// </summary>
		public string GetSysObjectDefsTableName() {
			return ApplyNamingMode(IdentifierPrefix + "SysObjectDefs");
		}

		/// <summary>
		/// Number of hex digits of the namespace hash code kept in UseNamespaceHashes names.
		/// </summary>
		private int hashSize = 4;
		
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="NamingManager"/> class.
		/// </summary>
		/// <param name="driver">The <see cref="DataObjects.NET.Database.Driver"/> this class is bound to.</param>
		public NamingManager(Driver driver)
			: base(driver) {
			hashAlgorithm = new MD5CryptoServiceProvider();
			int identifierLength = this.Driver.Info.IdentifierLength;
			// Integer division: 128 / 2 - 10 = 54, and 100 would give 40. Driver.Info must already
			// be available when this constructor runs.
			DifferentialNameMaxLength = identifierLength / 2 - 10;
		}

		#endregion
	}

	#endregion
}

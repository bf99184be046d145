namespace DataObjects.NET.Database.ExtractedInfo
{
  /// <summary>
  /// Describes the extracted fulltext indexes info.
  /// </summary>
  public class FullTextIndexesInfo
  {
    /// <summary>
    /// Describes the extracted fulltext index.
    /// </summary>
    public class FullTextIndex
    {
      /// <summary>
      /// Contains the information about fulltext index column.
      /// </summary>
      public class FullTextIndexColumn
      {
        /// <summary>
        /// The language ID of string value.
        /// </summary>
        public int Language;
        /// <summary>
        /// The name of the column.
        /// </summary>
        public string Name = "";
        /// <summary>
        /// The name of the column type specification.
        /// </summary>
        public string BlobTypeColumnName = "";
      }

      /// <summary>
      /// The name of the table. The one index per table could be created.
      /// </summary>
      public string TableName = "";
      /// <summary>
      /// The name of the unique index.
      /// </summary>
      public string KeyIndexName = "";
      /// <summary>
      /// The name of the fulltext search catalog that holds the index.
      /// </summary>
      public string CatalogName = "";
      /// <summary>
      /// The ID of the Key column.
      /// </summary>
      public int  KeyColumnID;
      /// <summary>
      /// The name of the schema that contains the table.
      /// </summary>
      public string Schema;
      /// <summary>
      /// The name of the catalog that contains the table.
      /// </summary>
      public string Catalog;
      /// <summary>
      /// Gets or sets the value indicating whether the fulltext index is active.
      /// </summary>
      public bool   IsActive;
      /// <summary>
      /// The list of indexed columns.
      /// </summary>
      public FullTextIndexColumn[] Columns;
    }

    /// <summary>
    /// The name of the fulltext search catalog.
    /// </summary>
    public string CatalogName = "";
    /// <summary>
    /// Gets or sets the value indicating whether the fulltext server is installed to the database server.
    /// </summary>
    public bool IsFullTextServiceInstalled;
    /// <summary>
    /// Gets or sets the value indicating whether the fulltext server is running.
    /// </summary>
    public bool IsFullTextServiceRunning;
    /// <summary>
    /// Gets or sets the value indicating whether the fulltext search feature is enabled for the database.
    /// </summary>
    public bool IsFullTextEnabled;
    /// <summary>
    /// The list of full text search indexes.
    /// </summary>
    public FullTextIndex[] Indexes;
  }
}

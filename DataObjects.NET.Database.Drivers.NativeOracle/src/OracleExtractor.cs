/*
 * Reads the Oracle data dictionary (ALL_TABLES, ALL_VIEWS, ALL_INDEXES, ALL_TAB_COLUMNS,
 * ALL_CONSTRAINTS and related views) into the framework's property objects, with one query per
 * kind of object. Names are filtered by the naming manager's identifier prefix. They are also
 * filtered by owner through AddOwner when the connection info names a database. Column types are
 * matched against the dbTypes table built once in the constructor, so the type strings composed in
 * GetAllColumns and the keys there must agree. Index and foreign key extraction run follow-up
 * queries per index or constraint, and failures are rethrown as DatabaseModelExtractorException,
 * except in GetRegisteredClassTypes.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using DataObjects.NET;
using DataObjects.NET.Database;
using DataObjects.NET.Database.ExtractedInfo;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;
using DataObjects.NET.Helpers;
using DataObjects.NET.Utility;

using Oracle.DataAccess.Client;

namespace DataObjects.NET.Database.Drivers.NativeOracle {
   /// <summary>
   /// Every command comes from CreateCommand on the connection and transaction given to the base
   /// constructor, and most methods cast it to OracleCommand, so the cast fails if CreateCommand
   /// returns any other command type.
   /// </summary>
   public class OracleExtractor: Extractor {
    /// <summary>
    /// Maps an Oracle type string to a SqlType. Keys are bare dictionary type names or, for NUMBER
    /// and FLOAT, the name with precision (and scale) appended exactly as GetAllColumns composes
    /// it.
    /// </summary>
    private Hashtable dbTypes;

    public OracleExtractor(Driver driver, IDbConnection connection, IDbTransaction transaction)
      : base(driver, connection, transaction)
    {
      // Lookups are exact string matches against what GetAllColumns builds. Several Oracle types
      // share one SqlType (DOUBLE PRECISION, FLOAT, FLOAT(126) and BINARY_DOUBLE all give Double),
      // so the mapping cannot be reversed.
      dbTypes = new Hashtable();
      dbTypes.Add("NVARCHAR2", SqlType.NVarChar);
      dbTypes.Add("NCLOB", SqlType.NText);
      dbTypes.Add("NCHAR", SqlType.NChar);
      dbTypes.Add("VARCHAR ", SqlType.VarChar);
      dbTypes.Add("VARCHAR2", SqlType.VarChar);
      dbTypes.Add("LONG", SqlType.VarChar);
      dbTypes.Add("CLOB", SqlType.Text);
      dbTypes.Add("CHAR", SqlType.Char);
      dbTypes.Add("RAW", SqlType.Binary);
      dbTypes.Add("LONG RAW", SqlType.VarBinary);
      // Example: a NUMBER column with precision 1 and scale 0 is looked up as "NUMBER(1,0)" and
      // becomes Boolean, while precision 10 and scale 0 becomes Int32.
      dbTypes.Add("NUMBER(1,0)", SqlType.Boolean);
      dbTypes.Add("DATE", SqlType.DateTime);
      dbTypes.Add("NUMBER(28,10)", SqlType.Decimal);
      dbTypes.Add("DOUBLE PRECISION", SqlType.Double);
      dbTypes.Add("FLOAT", SqlType.Double);
      dbTypes.Add("FLOAT(126)", SqlType.Double);
      dbTypes.Add("BINARY_DOUBLE", SqlType.Double);
      dbTypes.Add("REAL", SqlType.Float);
      dbTypes.Add("FLOAT(63)", SqlType.Float);
      dbTypes.Add("BINARY_FLOAT", SqlType.Float);
      dbTypes.Add("NUMBER(3,0)", SqlType.Byte);
      dbTypes.Add("NUMBER(4,0)", SqlType.SByte);
      dbTypes.Add("NUMBER(5,0)", SqlType.Int16);
      dbTypes.Add("NUMBER(6,0)", SqlType.UInt16);
      dbTypes.Add("NUMBER(10,0)", SqlType.Int32);
      dbTypes.Add("NUMBER(11,0)", SqlType.UInt32);
      dbTypes.Add("NUMBER(18,0)", SqlType.TimeSpan);
      dbTypes.Add("NUMBER(19,0)", SqlType.Int64);
      dbTypes.Add("NUMBER(20,0)", SqlType.UInt64);
      dbTypes.Add("BLOB", SqlType.Image);
      dbTypes.Add("NUMBER(15,4)", SqlType.Money);
      dbTypes.Add("NUMBER(6,4)", SqlType.SmallMoney);
      dbTypes.Add("ROWID", SqlType.Int64);
      // GetAllColumns uses this key for any type string not found above, so unmatched columns get
      // SqlType.Unknown instead of causing an error.
      dbTypes.Add("fallback for a nonexistent type", SqlType.Unknown);
      // Runs once, in the constructor, on the given connection. With commit in procedure disabled,
      // procedures called later in this session cannot issue their own commit.
      using (IDbCommand command = CreateCommand())
      {
        command.CommandText = "ALTER SESSION DISABLE COMMIT IN PROCEDURE";
        command.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Returns table names only. With systemOnly it looks for just the system-info and system-types
    /// tables; otherwise it returns every table whose name starts with the identifier prefix.
    /// Errors are wrapped with the original kept as inner exception.
    /// </summary>
    public override TableProperties[] GetTables(bool systemOnly)
    {
      ArrayList tables = new ArrayList();
      string prefix = Driver.NamingManager.IdentifierPrefix;

      try
      {
        using (IDbCommand command = CreateCommand())
        {
          if (systemOnly)
          {
            //Only SysInfo.SystemInfo and SysInfo.SysTypes
            string systemInfo = Driver.NamingManager.GetSysInfoTableName();
            string systemTypes = Driver.NamingManager.GetSysTypesTableName();
            // Both names are embedded as literals with single quotes doubled. Tables that do not
            // exist are simply absent, so the result holds zero, one or two entries.
            command.CommandText = "Select TABLE_NAME from ALL_TABLES WHERE TABLE_NAME in('" + systemInfo.Replace("'", "''") + "', '" + systemTypes.Replace("'", "''") + "')"
                                  + AddOwner(" AND ", "OWNER");
          }
          else
          {
            // The prefix is matched with LIKE and a trailing %, so only names beginning with it
            // are returned.
            command.CommandText = "Select TABLE_NAME from ALL_TABLES WHERE TABLE_NAME LIKE '" + prefix.Replace("'", "''") + "%'" + AddOwner(" AND ", "OWNER");
          }
          using (IDataReader reader = command.ExecuteReader())
          {
            while (reader.Read())
              tables.Add(new TableProperties(reader.GetString(0)));

            reader.Close();
          }
        }
      }
      catch (Exception ex)
      {
        throw new DatabaseModelExtractorException("Couldn't get the tables to extract model.", ex);
      }
      return (TableProperties[]) tables.ToArray(typeof(TableProperties));
    }

      /// <summary>
      /// Reads the name and definition text of every view whose name starts with the prefix. On
      /// failure only the message of the caught exception is carried into the new one, not the
      /// exception itself.
      /// </summary>
      public override ViewProperties[] GetAllViews() {
        ArrayList views = new ArrayList();
        string prefix = Driver.NamingManager.IdentifierPrefix;

        try {
          using(IDbCommand command1 = CreateCommand()) {
            command1.CommandText = "Select VIEW_NAME, TEXT from ALL_VIEWS WHERE VIEW_NAME LIKE '" + prefix.Replace("'", "''") + "%'" + AddOwner(" AND ", "OWNER");
            using(IDataReader reader = command1.ExecuteReader()) {
              while(reader.Read()) {
                ViewProperties viewProperties = new ViewProperties();
                viewProperties.Name = reader.GetString(0);
                viewProperties.DefinitionText = reader.GetString(1);
                views.Add(viewProperties);
              }
              reader.Close();
            }
          }
        }
        catch(Exception ex) {
          throw new DatabaseModelExtractorException("Couldn't get views to extract model (" + ex.Message + ").");
        }
        return (ViewProperties[]) views.ToArray(typeof (ViewProperties));
      }

    /// <summary>
    /// First finds the table's primary key constraint name, then lists every index on the table.
    /// The index whose name equals that constraint is marked primary, and each index's columns are
    /// fetched through GetIndexColumns. The table name is bound as a parameter, so it must match
    /// the stored name exactly.
    /// </summary>
    public override IndexProperties[] GetAllIndexes(string table)
    {
      ArrayList indexProperties = new ArrayList();

      // Stays at its initial value when the table has no primary key constraint.
      string sPrimaryKeyName = "";

      try
      {
        using (OracleCommand command1 = (OracleCommand) CreateCommand())
         {
          command1.BindByName = true;
          command1.CommandText = "Select CONSTRAINT_NAME from ALL_CONSTRAINTS where TABLE_NAME = :TableName and CONSTRAINT_TYPE = 'P'" + AddOwner(" AND ", "OWNER");
          command1.Parameters.Add("TableName", OracleDbType.Varchar2, table.Length).Value = table;
          using (IDataReader reader = command1.ExecuteReader())
          {
            // Only the first row is read, since Oracle allows one primary key per table.
            if (reader.Read())
              sPrimaryKeyName = reader.GetString(0);
          }
        }
      }
      catch (Exception ex)
      {
        throw new DatabaseModelExtractorException("Couldn't get private key index to extract model (" + ex.Message + ").");
      }

     try
      {
        using (OracleCommand command = (OracleCommand) CreateCommand())
       {
        command.CommandText =
            "Select INDEX_NAME, UNIQUENESS, CLUSTERING_FACTOR, PARTITIONED from ALL_INDEXES where TABLE_NAME = :TableName" + AddOwner(" AND ", "OWNER");
        command.Parameters.Add("TableName", OracleDbType.Varchar2, table.Length).Value = table;
        using(IDataReader reader = command.ExecuteReader()) {
          while (reader.Read()) {
            IndexProperties tempIndex = new IndexProperties();

            string sIndexName = reader.GetString(0);

            // Matching is by exact name, so the primary flag depends on the index sharing the
            // constraint's name. Non-primary indexes whose name is shorter than the table name are
            // skipped: for a 9-character table name, an index named IX_A is left out of the
            // result.
            if (sIndexName == sPrimaryKeyName)
            {
              tempIndex.IsPrimary = true;
              tempIndex.Name = sIndexName;
            }
            else
            {
              // Something strange with this index name - ommitting
              if (sIndexName.Length < table.Length )
                continue;
              
              tempIndex.Name = sIndexName;
            }

            tempIndex.IsFullText = false;
            // Uniqueness is true only for the value UNIQUE; a null reads as false.
            tempIndex.IsUnique = !reader.IsDBNull(1) && reader.GetString(1) == "UNIQUE";
            // The clustering factor is divided by 65535: a null gives 0.0 and 13107 gives 0.2.
            tempIndex.FillFactor = (reader.IsDBNull(2) ? 0.0 : (double) reader.GetDecimal(2))/65535.0;
            // IsClustered is taken from the PARTITIONED column and is true only for the value YES.
            tempIndex.IsClustered = !reader.IsDBNull(3) && reader.GetString(3) == "YES";
            // One extra query per index runs while this reader is still open on the same
            // connection.
            tempIndex.Columns = (string[]) GetIndexColumns(table, tempIndex.Name).ToArray(typeof (string));

            indexProperties.Add(tempIndex);
          }
          reader.Close();
         }
        }
      }
       catch (Exception ex)
       {
        throw new DatabaseModelExtractorException("Couldn't get index properties on extraction of database model (" + ex.Message + ").");
       }
      return (IndexProperties[]) indexProperties.ToArray(typeof (IndexProperties));
    }

      /// <summary>
      /// All three service flags are set to false. Because IsFullTextEnabled is already false when
      /// the branch is tested, the query is skipped and Indexes is an empty array.
      /// </summary>
      public override FullTextIndexesInfo GetFullTextIndexesInfo() {
          FullTextIndexesInfo fullTextIndexesInfo = new FullTextIndexesInfo();
          string prefix = Driver.NamingManager.IdentifierPrefix;
          try {
            //ORACLE has a 1-to-1 relation between table and index (!). For this in Oracle text search index doesn't appoint a table, 
            //but is appointed to a table.
            fullTextIndexesInfo.IsFullTextServiceInstalled = false;
            fullTextIndexesInfo.IsFullTextServiceRunning = false;
            fullTextIndexesInfo.IsFullTextEnabled = false;
            ArrayList indexes = new ArrayList();
            // When entered, the block reads CTX_USER_INDEXES by position. Column 3 is the table
            // name, which must start with the prefix; 4 is the key index name, with null becoming
            // empty; 5 is the single indexed column; and 7 is the status, where INDEXED means
            // active.
            if (fullTextIndexesInfo.IsFullTextEnabled) {
              using(OracleCommand command = (OracleCommand) CreateCommand()) {
                command.BindByName = true;
                command.CommandText = "Select * from CTX_USER_INDEXES" + AddOwner(" WHERE ", "IDX_TABLE_OWNER");
                using(IDataReader reader = command.ExecuteReader()) {
                  while(reader.Read()) {
                    if (reader.GetString(3).Length >= prefix.Length && reader.GetString(3).Substring(0, prefix.Length)==prefix) {
                      FullTextIndexesInfo.FullTextIndex fullTextIndex = new FullTextIndexesInfo.FullTextIndex();
                      fullTextIndex.TableName = reader.GetString(3);
                      if (reader[4] != DBNull.Value)
                        fullTextIndex.KeyIndexName = reader.GetString(4);
                      else 
                        fullTextIndex.KeyIndexName="";
                      fullTextIndex.KeyColumnID = 0;
                      fullTextIndex.IsActive = (reader.GetString(7) == "INDEXED");
                      fullTextIndex.CatalogName = "default";
                      FullTextIndexesInfo.FullTextIndex.FullTextIndexColumn fullTextIndexColumn = new FullTextIndexesInfo.FullTextIndex.FullTextIndexColumn();
                      fullTextIndexColumn.Name = reader.GetString(5);
                      fullTextIndex.Columns = new FullTextIndexesInfo.FullTextIndex.FullTextIndexColumn[1] { fullTextIndexColumn };
                      indexes.Add(fullTextIndex);
                    }
                  }
                  reader.Close();
                }
              }
            }
            fullTextIndexesInfo.Indexes = (FullTextIndexesInfo.FullTextIndex[]) indexes.ToArray(typeof (FullTextIndexesInfo.FullTextIndex));
          }
          catch(Exception ex) {
            throw new DatabaseModelExtractorException("Couldn't get full-text indexes while extracting model: " + ex.Message);
          }
          return fullTextIndexesInfo;
        }

     /// <summary>
     /// Builds an owner filter from the connection's user name, upper-cased with single quotes
     /// doubled, but only when the connection info names a database. Otherwise it returns null,
     /// which string concatenation treats as nothing, so queries run unfiltered. Example: prefix "
     /// AND ", field OWNER and user abc give " AND OWNER='ABC'".
     /// </summary>
     private string AddOwner(string prefix, string ownerField)
     {
         if (Driver.ConnectionInfo.Database != null && Driver.ConnectionInfo.Database!=string.Empty)
             return string.Format("{0}{1}='{2}'", prefix, ownerField, Driver.ConnectionInfo.User.ToUpper().Replace("'", "''"));
         else
             return null;
     }
     
     /// <summary>
     /// Reads columns in COLUMN_ID order and maps each dictionary type to a SqlType through
     /// dbTypes. It derives size and nullability, then marks at most the first column as
     /// auto-increment when a matching sequence exists.
     /// </summary>
     public override ColumnProperties[] GetAllColumns(string table) {
        ArrayList columnProperties = new ArrayList();
         try {
            using(OracleCommand command = (OracleCommand) CreateCommand()) {
              command.BindByName = true;
                command.CommandText =
                    @"Select COLUMN_NAME, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, NULLABLE, CHARACTER_SET_NAME 
from  ALL_TAB_COLUMNS 
where TABLE_NAME = :TableName 
" +           AddOwner(" AND ", "OWNER") + "order by COLUMN_ID";

                command.Parameters.Add("TableName", OracleDbType.Varchar2, table.Length).Value = table;
                using(OracleDataReader reader = command.ExecuteReader()) {
                  while (reader.Read())
                 {
                     var newColumnProperties = new ColumnProperties();
                      newColumnProperties.Name = Convert.ToString(reader["COLUMN_NAME"]);
                      string sDataType = Convert.ToString(reader["DATA_TYPE"]);
                      // NUMBER and FLOAT get their precision appended because dbTypes tells them
                      // apart by it. NUMBER with precision 19 and scale 0 becomes "NUMBER(19,0)"
                      // and maps to Int64; FLOAT with precision 126 becomes "FLOAT(126)" and maps
                      // to Double. NUMBER without precision stays bare and maps to Unknown.
                      if (sDataType == "NUMBER" && reader["DATA_PRECISION"] != DBNull.Value)
                          sDataType += "(" + Convert.ToInt32(reader["DATA_PRECISION"]) + "," + Convert.ToInt32(reader["DATA_SCALE"]) + ")";
                      if (sDataType == "FLOAT")
                        sDataType += "(" + Convert.ToInt32(reader["DATA_PRECISION"]) + ")";
                      
                      if (dbTypes.ContainsKey(sDataType))
                          newColumnProperties.SqlType = (SqlType)dbTypes[sDataType];
                      else
                          newColumnProperties.SqlType = (SqlType)dbTypes["fallback for a nonexistent type"];
                      
                      // Size for national character types is DATA_LENGTH halved by integer
                      // division, so an NVARCHAR2 with DATA_LENGTH 200 gets Size 100. Other
                      // character and binary types use DATA_LENGTH unchanged, Decimal takes
                      // precision and scale, and every other type leaves Size at its default.
                      if (newColumnProperties.SqlType == SqlType.NVarChar
                          || newColumnProperties.SqlType == SqlType.NChar)
                          newColumnProperties.Size = Convert.ToInt32(reader["DATA_LENGTH"])/2;
                      else if(newColumnProperties.SqlType == SqlType.Char
                          || newColumnProperties.SqlType == SqlType.VarChar)
                        newColumnProperties.Size = Convert.ToInt32(reader["DATA_LENGTH"]);
                      else if(newColumnProperties.SqlType == SqlType.VarBinary
                          || newColumnProperties.SqlType == SqlType.Binary)
                          newColumnProperties.Size = Convert.ToInt32(reader["DATA_LENGTH"]);
                      else if(newColumnProperties.SqlType == SqlType.Decimal) {
                          newColumnProperties.Size = Convert.ToInt32(reader["DATA_PRECISION"]);
                          newColumnProperties.FractionalSize = Convert.ToInt32(reader["DATA_SCALE"]);
                      }
                      
                      // A null NULLABLE leaves IsNullable at its default. Any value other than N
                      // counts as nullable.
                      if (reader["NULLABLE"] != DBNull.Value) {
                          string nullable = Convert.ToString(reader["NULLABLE"]);
                          newColumnProperties.IsNullable = "N" != nullable;
                      }
                      // Every column gets the same collation; CHARACTER_SET_NAME is selected but
                      // not read.
                      newColumnProperties.SqlCollation = SqlCollation.CI_AI;
                      columnProperties.Add(newColumnProperties);
                  }
                  reader.Close();
                }
            }
         }
         catch(Exception ex) {
             throw new DatabaseModelExtractorException("Couldn't extract columns (" + ex.Message + ").");
         }
         // IDENTITY COLUMN CHECKING
         var hasAutoincrement = HasAutoincrementSequence(table);
         {
             for (int i = 0; i < columnProperties.Count; i++) {
                 var tempColumn = (ColumnProperties) columnProperties[i];
                 
                 // Only the first column in COLUMN_ID order can be marked. Every other column, and
                 // all columns when no sequence qualifies, get false.
                 if (i == 0 && hasAutoincrement != false) {
                     tempColumn.AutoIncrement = true;
                     hasAutoincrement = false;
                 }
                 else {
                     tempColumn.AutoIncrement = false;
                 }
                 // Writing the element back keeps the change whether ColumnProperties is a class
                 // or a value type.
                 columnProperties[i] = tempColumn;
             }
         }
         return (ColumnProperties[]) columnProperties.ToArray(typeof (ColumnProperties));
     }

    /// <summary>
    /// Looks for a sequence named "SEQ_" plus the table name, passed through ShortenIdentifier;
    /// table T looks up SEQ_T as shortened. Returns true only if the sequence exists and its
    /// INCREMENT_BY is exactly 1; no row gives false.
    /// </summary>
    private bool HasAutoincrementSequence(string tableName)
    {
      bool out_value = false;
      try
      {
        using (OracleCommand command = (OracleCommand) CreateCommand())
        {
          command.BindByName = true;
          command.CommandText =
            "Select INCREMENT_BY from ALL_SEQUENCES where SEQUENCE_NAME = :SeqName" +  AddOwner(" AND ", "SEQUENCE_OWNER");
          command.Parameters.Add("SeqName", OracleDbType.Varchar2, tableName.Length+4).Value = Driver.NamingManager.ShortenIdentifier("SEQ_"+tableName);
          using (IDataReader reader = command.ExecuteReader())
          {
            if (reader.Read())
            {
              out_value = reader.GetDecimal(0) == 1;
            }
            reader.Close();
          }
        }
      }
      catch (Exception ex)
      {
        throw new DatabaseModelExtractorException("Couldn't get column property (" + ex.Message + ").");
      }
      return out_value;
    }

      /// <summary>
      /// Returns the column names of one index. If the name as given finds none, it retries once
      /// with the table and index names joined by GetRealIndexName, and returns whatever that finds,
      /// possibly an empty list.
      /// </summary>
      private ArrayList GetIndexColumns(string TableName, string IndexName) {
          ArrayList columns = new ArrayList();
          try {
            using(OracleCommand command = (OracleCommand) CreateCommand()) {
              command.BindByName = true;
                command.CommandText =
                    "Select COLUMN_NAME from ALL_IND_COLUMNS where TABLE_NAME = :TableName and INDEX_NAME = :IndexName" + AddOwner(" AND ", "INDEX_OWNER") + " order by COLUMN_POSITION";

                command.Parameters.Add("TableName", OracleDbType.Varchar2, TableName.Length).Value = TableName;
                command.Parameters.Add("IndexName", OracleDbType.Varchar2, IndexName.Length).Value = IndexName;
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        columns.Add(reader.GetString(0));
                    reader.Close();
                }
            }
          }
          catch(Exception ex) {
              throw new DatabaseModelExtractorException("Couldn't get index columns (" + ex.Message + ").");
          }
          
          if (columns.Count == 0) {
              //try to find index columns, as Storage takes index names
              // by case, so imitates case-sensitivity
            try {
                using(OracleCommand command = (OracleCommand) CreateCommand()) {

                    // Example: table T and index IX give the lookup name T-IX.
                    string realIndexName = GetRealIndexName(TableName, IndexName);

                    command.BindByName = true;
                    command.CommandText =
                        "Select COLUMN_NAME from ALL_IND_COLUMNS where TABLE_NAME = :TableName and INDEX_NAME = :IndexName" + AddOwner(" AND ", "INDEX_OWNER") + " order by COLUMN_POSITION";
                    command.Parameters.Add("TableName", OracleDbType.Varchar2, TableName.Length).Value = TableName;
                    command.Parameters.Add("IndexName", OracleDbType.Varchar2, realIndexName.Length).Value =
                        realIndexName;
                    using(IDataReader reader = command.ExecuteReader()) {
                        while (reader.Read())
                            columns.Add(reader.GetString(0));
                        reader.Close();
                    }
                }
            }
            catch(Exception ex) {
                throw new DatabaseModelExtractorException("Couldn't get index columns: " + ex.Message);
            }
          }
          return columns;
      }

    /// <summary>
    /// For each enabled referential constraint on the table, reads its name, delete rule and
    /// referenced table. It then runs command2 twice: once for the constraint's own columns and
    /// once for the columns of the referenced key. An empty array is returned when there are none.
    /// </summary>
    public override ForeignKeyConstraintProperties[] GetAllForeignKeyConstraints(string tableName)
    {
      ForeignKeyConstraintProperties[] outValue = new ForeignKeyConstraintProperties[0];
      ArrayList foreignKeyConstraintProperties = new ArrayList();
      try
      {
        using (OracleCommand command = (OracleCommand)CreateCommand())
        {
          using (OracleCommand command2 = (OracleCommand)CreateCommand())
          {

           // The self-join pairs each foreign key (AC1) with the constraint it references (AC2) to
           // obtain the referenced table name. Only rows with CONSTRAINT_TYPE R and STATUS ENABLED
           // are kept.
           command.CommandText=@"
          Select AC1.CONSTRAINT_NAME CONSTRAINTNAME, 
                 AC2.TABLE_NAME PRIMARYKEYTABLE,
                 AC1.R_CONSTRAINT_NAME PrimaryKeyName,
                 AC1.DELETE_RULE DeleteRule                 
            From ALL_CONSTRAINTS AC1, 
                 ALL_CONSTRAINTS AC2 
           Where AC1.TABLE_NAME = :TableName
             and AC2.CONSTRAINT_NAME = AC1.R_CONSTRAINT_NAME and AC2.OWNER = AC1.R_OWNER
             and AC1.CONSTRAINT_TYPE='R' and AC1.STATUS='ENABLED'" + AddOwner(" and ", "AC1.OWNER");
           command2.CommandText=@"
          Select COLUMN_NAME ColumnName
            From ALL_CONS_COLUMNS
           Where CONSTRAINT_NAME = :ConstraintName" + AddOwner(" and ", "OWNER") + " order by POSITION";
           command.Parameters.Add("TableName", OracleDbType.Varchar2, tableName.Length).Value = tableName;

          using (IDataReader reader = command.ExecuteReader())
          {
            while (reader.Read())
            {
              var newRecord = new ForeignKeyConstraintProperties();
              newRecord.Name = reader.GetString(reader.GetOrdinal("ConstraintName"));
              // Only the rule CASCADE counts as cascading delete. OnUpdateCascade is false for
              // every key, since only the delete rule is read.
              newRecord.OnDeleteCascade = "CASCADE" == reader.GetString(reader.GetOrdinal("DeleteRule"));
              newRecord.OnUpdateCascade = false;

              ArrayList foreignKeyColumnsArrayList = new ArrayList();
              // command2 serves both column lookups, so its parameters are cleared before each
              // binding; the single ConstraintName parameter is replaced rather than accumulated.
              command2.Parameters.Clear();
              command2.Parameters.Add("ConstraintName", OracleDbType.Varchar2, newRecord.Name.Length).Value = newRecord.Name;
              using(IDataReader reader2 = command2.ExecuteReader()) {
                  while(reader2.Read()) {
                      foreignKeyColumnsArrayList.Add(reader2.GetString(
                                                          reader2.GetOrdinal("ColumnName")));
                  }
                  reader2.Close();
              }
              newRecord.Columns = (string[]) foreignKeyColumnsArrayList.ToArray(typeof (string));

              ArrayList primaryKeyColumnsArrayList = new ArrayList();
              newRecord.PrimaryKeyTable = reader.GetString(reader.GetOrdinal("PrimaryKeyTable"));
              string sPrimaryKeyName = reader.GetString(reader.GetOrdinal("PrimaryKeyName"));
              command2.Parameters.Clear();
              command2.Parameters.Add("ConstraintName", OracleDbType.Varchar2, sPrimaryKeyName.Length).Value = sPrimaryKeyName;
              using (IDataReader reader2 = command2.ExecuteReader())
              {
                while (reader2.Read())
                {
                  primaryKeyColumnsArrayList.Add(reader2.GetString(reader2.GetOrdinal("ColumnName")));
                }
                reader2.Close();
              }

              newRecord.PrimaryKeyTableColumns = (string[]) primaryKeyColumnsArrayList.ToArray(typeof (string));

              foreignKeyConstraintProperties.Add(newRecord);
            }
            reader.Close();
          }
          }
        }
      }
      catch (Exception ex)
      {
        throw new DatabaseModelExtractorException("Couldn't get foreign key properties on extraction of database model (" + ex.Message + ").");
      }

      if (foreignKeyConstraintProperties.Count > 0)
        outValue = (ForeignKeyConstraintProperties[]) foreignKeyConstraintProperties.ToArray(typeof (ForeignKeyConstraintProperties));

      return outValue;
    }

      /// <summary>
      /// Reads every row of the given table except ID 0, taking column 0 as the type ID and column
      /// 1 as the name, so column order matters. Any exception, including a missing table, yields
      /// an empty array instead of an error.
      /// </summary>
      public override SysTypeProperties[] GetRegisteredClassTypes(Table table) {
        try {
          ArrayList types = new ArrayList();
          using(OracleCommand sqlcmd = (OracleCommand) CreateCommand()) {
            sqlcmd.BindByName = true;
            // The table name is double-quoted with embedded quotes doubled, so Oracle matches it
            // case-sensitively.
            sqlcmd.CommandText = "Select * from \"" + table.Name.Replace("\"", "\"\"") + "\" where ID<>0";
            using(OracleDataReader reader = sqlcmd.ExecuteReader()) {
              while (reader.Read())
              {
                  var newRecord = new SysTypeProperties();
                  newRecord.Name = reader.GetString(1);
                  newRecord.ID = Convert.ToInt32(reader[0]);
                  types.Add(newRecord);
              }
            }
          }
          return (SysTypeProperties[]) types.ToArray(typeof (SysTypeProperties));
        }
        catch {
          return new SysTypeProperties[0];
        }
      }

    /// <summary>
    /// Returns a new default DatabaseProperties; dbName is not read and no query runs.
    /// </summary>
    public override DatabaseProperties GetDatabaseProperties(string dbName)
    {
      DatabaseProperties dbInfo = new DatabaseProperties();
      return dbInfo;
    }

    /// <summary>
    /// Returns false without querying when the table model has no ID column. Otherwise it returns
    /// true when at least one stored row has ID 0.
    /// </summary>
    public override bool GetHasNullRow(Table table)
    {
      string tableName = table.Name;
      if (table.Columns["ID"] == null)
      {
        return false;
      }
      try
      {
        using (OracleCommand command = (OracleCommand) CreateCommand())
        {
          command.CommandText = "Select count(*) from \"" +  tableName.Replace("\"", "\"\"") + "\" where \"ID\"=0";
          // count(*) comes back as an Oracle numeric value, which is why it is converted to
          // decimal before the comparison.
          return Convert.ToDecimal(command.ExecuteScalar()) > 0;
        }
      }
      catch (Exception ex)
      {
        throw new DatabaseModelExtractorException("Couldn't get HasNullRow property. (" + ex.Message + ")");
      }
    }
    
      /// <summary>
      /// Composes the fallback index name that GetIndexColumns tries when the plain name finds no
      /// columns.
      /// </summary>
      private static string GetRealIndexName(string tableName, string indexName) {
          return tableName + "-" + indexName;
      }
    }
}

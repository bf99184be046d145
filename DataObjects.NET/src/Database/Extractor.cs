using System;
using System.Data;
using System.Data.SqlClient;
using DataObjects.NET;
using DataObjects.NET.Database;
using DataObjects.NET.Database.ExtractedInfo;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;
using DataObjects.NET.Utils;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// Abstract class - base for all RDBMS extractors.
  /// </summary>
  public abstract class Extractor : StatefulUtilityBase
  {
    // Fields

    Schema schema;

 
    // Properties

    /// <summary>
    /// Gets/sets current shema instance target
    /// for extracted information.
    /// </summary>
    public Schema Schema
    {
      // The constructor never sets the schema, so it stays null until assigned. Implementations
      // that write extracted information into it need it set first.
      get { return schema; }
      set { schema = value; }
    }

    // Methods


    /// <summary>
    /// Fixes extracted indexes and constraints, since there is no way to 
    /// properly extract their names from some DBMSes, for example
    /// MySQL, Matisse and Oracle.
    /// </summary>
    /// <param name="table">The table to fix indexes and constraints for.</param>
    public virtual void FixIndexesAndConstraints(Table table)
    {
    }


    /// <summary>
    /// Gets the table properties extracted from real database.
    /// </summary>
    /// <param name="systemOnly">list only DataObjects.NET system (if <b>true</b>) or domain tables (if <b>false</b>)</param>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="DataObjects.NET.Database.ExtractedInfo.TableProperties">Table properties</see></returns>
    public abstract TableProperties[] GetTables(bool systemOnly);
    
    /// <summary>
    /// Gets the generator properties extracted from real database.
    /// </summary>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="Generator">Generator properties</see></returns>
    public abstract Generator[] GetGenerators();

    /// <summary>
    /// Gets the view properties extracted from real database.
    /// </summary>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="ViewProperties">View properties</see></returns>
    public abstract ViewProperties[] GetAllViews();

    /// <summary>
    /// Gets the partition properties extracted from real database.
    /// </summary>
    /// <param name="tableName">Name of the table</param>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="PartitionProperties">Partition properties</see></returns>
    public abstract PartitionProperties[] GetAllPartitions(string tableName);

    /// <summary>
    /// Gets the index properties extracted from real database.
    /// </summary>
    /// <param name="tableName">Name of the table</param>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="IndexProperties">Index properties</see></returns>
    public abstract IndexProperties[] GetAllIndexes(string tableName);

    /// <summary>
    /// Gets the full text index info extracted from real database.
    /// </summary>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="FullTextIndexesInfo"/></returns>
    public abstract FullTextIndexesInfo GetFullTextIndexesInfo();

    /// <summary>
    /// Gets the column properties extracted from real database.
    /// </summary>
    /// <param name="tableName">Name of the table</param>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="ColumnProperties">The column properties</see></returns>
    public abstract ColumnProperties[] GetAllColumns(string tableName);

    /// <summary>
    /// Gets the foreign key constraints properties from real database.
    /// </summary>
    /// <param name="tableName">Name of the table</param>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="ForeignKeyConstraintProperties">The foreign key constraints properties</see></returns>
    public abstract ForeignKeyConstraintProperties[] GetAllForeignKeyConstraints(string tableName);

    /// <summary>
    /// Gets registered type properties extracted from real database.
    /// </summary>
    /// <param name="table">The DataObjects.Net's system table</param>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="SysTypeProperties">System type properties</see></returns>
    public abstract SysTypeProperties[] GetRegisteredClassTypes(Table table);

    /// <summary>
    /// Gets the database properties extracted from real database.
    /// </summary>
    /// <param name="dbName">Database name</param>
    /// <exception cref="NotSupportedException">if extraction is not supported by this provider</exception>
    /// <returns><see cref="DatabaseProperties"/> instance.</returns>
    public abstract DatabaseProperties GetDatabaseProperties(string dbName);

    /// <summary>
    /// Should return true if table data has null row (All column set to default)
    /// else false. Optional method, used with <see cref="SysInfoManager"/>.
    /// </summary>
    /// <param name="table">The system table for test.</param>
    /// <returns>True if table has null row.</returns>
    public abstract bool GetHasNullRow(Table table);


    //constructors
    /// <summary>
    /// <see cref="ClassDocTemplate.Cons" copy="true"/>
    /// </summary>
    public Extractor(Driver driver, IDbConnection connection, IDbTransaction transaction) : base(driver, connection, transaction)
    {
    }
  }
}

/*
 * Reads the Firebird system tables (RDB$RELATIONS, RDB$RELATION_FIELDS, RDB$FIELDS, RDB$INDICES,
 * RDB$INDEX_SEGMENTS, RDB$RELATION_CONSTRAINTS, RDB$REF_CONSTRAINTS, RDB$GENERATORS) into the
 * framework's extracted-info structs. Names are bound as parameters and come back CHAR-padded, so
 * they are trimmed. Column types are turned back into the SqlType names that FirebirdUtils writes.
 */
using System;
using System.Collections;
using System.Data;

using DataObjects.NET.Database.ExtractedInfo;
using DataObjects.NET.DatabaseModel;
using FirebirdSql.Data.FirebirdClient;

namespace DataObjects.NET.Database.Drivers.Firebird
{
  /// <summary>
  /// Firebird extractor.
  /// </summary>
  public class FirebirdExtractor : Extractor
  {
    /// <summary>
    /// Maps the type text composed by GetAllColumns (the FirebirdUtils.GetSqlTypeName spelling
    /// without the size) to the SqlType that writes it.
    /// </summary>
    private Hashtable dbTypes = new Hashtable();

    /// <summary>
    /// Creates a command carrying the extractor's transaction, with the given parameters bound
    /// as @p0, @p1, ...
    /// </summary>
    private FbCommand CreateCommand(string text, params object[] values)
    {
      FbCommand command = (FbCommand)CreateCommand();
      command.CommandText = text;
      for (int i = 0; i < values.Length; i++)
        command.Parameters.Add("@p" + i, values[i]);
      return command;
    }

    /// <summary>
    /// Reads the first column of every row as a trimmed string.
    /// </summary>
    private ArrayList ReadNames(string text, params object[] values)
    {
      ArrayList result = new ArrayList();
      using (FbCommand command = CreateCommand(text, values))
      using (IDataReader reader = command.ExecuteReader()) {
        while (reader.Read())
          result.Add(reader.GetString(0).TrimEnd());
      }
      return result;
    }

    private string[] GetIndexColumns(string indexName)
    {
      return (string[])ReadNames(
        "select RDB$FIELD_NAME from RDB$INDEX_SEGMENTS where RDB$INDEX_NAME = @p0 order by RDB$FIELD_POSITION",
        indexName).ToArray(typeof(string));
    }

    /// <summary>
    /// Returns user tables only. With <paramref name="systemOnly"/> just the library's SysInfo,
    /// SysTypes and SysObjectDefs tables; otherwise every table whose name starts with the prefix.
    /// </summary>
    public override TableProperties[] GetTables(bool systemOnly)
    {
      string text = "select RDB$RELATION_NAME from RDB$RELATIONS where RDB$VIEW_BLR is null and coalesce(RDB$SYSTEM_FLAG, 0) = 0 and ";
      NamingManager nm = Driver.NamingManager;
      ArrayList names = systemOnly
        ? ReadNames(text + "RDB$RELATION_NAME in (@p0, @p1, @p2) order by 1",
            nm.GetSysInfoTableName(), nm.GetSysTypesTableName(), nm.GetSysObjectDefsTableName())
        : ReadNames(text + "RDB$RELATION_NAME starting with @p0 order by 1", nm.IdentifierPrefix);
      TableProperties[] result = new TableProperties[names.Count];
      for (int i = 0; i < names.Count; i++)
        result[i] = new TableProperties((string)names[i]);
      return result;
    }

    /// <summary>
    /// Returns the user generators whose names start with the prefix, as Int64 generators of
    /// <see cref="Extractor.Schema"/> (added to it when it is set).
    /// </summary>
    public override Generator[] GetGenerators()
    {
      ArrayList names = ReadNames(
        "select RDB$GENERATOR_NAME from RDB$GENERATORS where coalesce(RDB$SYSTEM_FLAG, 0) = 0 and RDB$GENERATOR_NAME starting with @p0 order by 1",
        Driver.NamingManager.IdentifierPrefix);
      Generator[] result = new Generator[names.Count];
      for (int i = 0; i < names.Count; i++) {
        result[i] = new Generator((string)names[i], Schema);
        result[i].SqlType = SqlType.Int64;
      }
      return result;
    }

    /// <summary>
    /// Returns the user views whose names start with the prefix; the definition is the stored
    /// source (the text after "as").
    /// </summary>
    public override ViewProperties[] GetAllViews()
    {
      ArrayList views = new ArrayList();
      using (FbCommand command = CreateCommand(
        "select RDB$RELATION_NAME, RDB$VIEW_SOURCE from RDB$RELATIONS where RDB$VIEW_BLR is not null and coalesce(RDB$SYSTEM_FLAG, 0) = 0 and RDB$RELATION_NAME starting with @p0 order by 1",
        Driver.NamingManager.IdentifierPrefix))
      using (IDataReader reader = command.ExecuteReader()) {
        while (reader.Read()) {
          ViewProperties view = new ViewProperties();
          view.Name = reader.GetString(0).TrimEnd();
          view.DefinitionText = reader.IsDBNull(1) ? "" : reader.GetString(1);
          views.Add(view);
        }
      }
      return (ViewProperties[])views.ToArray(typeof(ViewProperties));
    }

    /// <summary>
    /// Firebird has no partitions: returns an empty array.
    /// </summary>
    public override PartitionProperties[] GetAllPartitions(string tableName)
    {
      return new PartitionProperties[0];
    }

    /// <summary>
    /// Returns the table's indexes except those Firebird makes for foreign keys. A primary key is
    /// named by its constraint; the columns come in segment order.
    /// </summary>
    public override IndexProperties[] GetAllIndexes(string tableName)
    {
      ArrayList indexes = new ArrayList();
      using (FbCommand command = CreateCommand(
        "select i.RDB$INDEX_NAME, i.RDB$UNIQUE_FLAG, rc.RDB$CONSTRAINT_TYPE, rc.RDB$CONSTRAINT_NAME from RDB$INDICES i " +
        "left join RDB$RELATION_CONSTRAINTS rc on rc.RDB$INDEX_NAME = i.RDB$INDEX_NAME " +
        "where i.RDB$RELATION_NAME = @p0 and (rc.RDB$CONSTRAINT_TYPE is null or rc.RDB$CONSTRAINT_TYPE <> 'FOREIGN KEY') order by 1",
        tableName))
      using (IDataReader reader = command.ExecuteReader()) {
        while (reader.Read()) {
          IndexProperties index = new IndexProperties();
          index.IsPrimary = !reader.IsDBNull(2) && reader.GetString(2).TrimEnd() == "PRIMARY KEY";
          index.Name = reader.GetString(index.IsPrimary ? 3 : 0).TrimEnd();
          index.IsUnique = !reader.IsDBNull(1) && Convert.ToInt32(reader.GetValue(1)) == 1;
          index.Columns = GetIndexColumns(reader.GetString(0).TrimEnd());
          indexes.Add(index);
        }
      }
      return (IndexProperties[])indexes.ToArray(typeof(IndexProperties));
    }

    /// <summary>
    /// Firebird has no full-text indexes: every flag is false and the list is empty.
    /// </summary>
    public override FullTextIndexesInfo GetFullTextIndexesInfo()
    {
      FullTextIndexesInfo info = new FullTextIndexesInfo();
      info.Indexes = new FullTextIndexesInfo.FullTextIndex[0];
      return info;
    }

    /// <summary>
    /// Returns the table's columns in their order. Size is the length in characters of a
    /// character type, and precision plus scale of a Decimal (FractionalSize is the scale), as
    /// FirebirdUpdateActionTranslator writes them; 0 otherwise. A column has a collation only when
    /// it was created with one; it is AutoIncrement when its generator exists.
    /// </summary>
    public override ColumnProperties[] GetAllColumns(string tableName)
    {
      Hashtable generators = new Hashtable();
      foreach (string name in ReadNames("select RDB$GENERATOR_NAME from RDB$GENERATORS where coalesce(RDB$SYSTEM_FLAG, 0) = 0"))
        generators[name] = name;
      FirebirdNamingManager namingManager = (FirebirdNamingManager)Driver.NamingManager;

      ArrayList columns = new ArrayList();
      using (FbCommand command = CreateCommand(
        "select rf.RDB$FIELD_NAME, f.RDB$FIELD_TYPE, f.RDB$FIELD_SUB_TYPE, f.RDB$CHARACTER_LENGTH, f.RDB$FIELD_PRECISION, " +
        "f.RDB$FIELD_SCALE, cs.RDB$CHARACTER_SET_NAME, rf.RDB$NULL_FLAG, f.RDB$NULL_FLAG, co.RDB$COLLATION_NAME " +
        "from RDB$RELATION_FIELDS rf join RDB$FIELDS f on f.RDB$FIELD_NAME = rf.RDB$FIELD_SOURCE " +
        "left join RDB$CHARACTER_SETS cs on cs.RDB$CHARACTER_SET_ID = f.RDB$CHARACTER_SET_ID " +
        "left join RDB$COLLATIONS co on co.RDB$CHARACTER_SET_ID = f.RDB$CHARACTER_SET_ID and co.RDB$COLLATION_ID = rf.RDB$COLLATION_ID " +
        "where rf.RDB$RELATION_NAME = @p0 order by rf.RDB$FIELD_POSITION",
        tableName))
      using (IDataReader reader = command.ExecuteReader()) {
        while (reader.Read()) {
          ColumnProperties column = new ColumnProperties();
          column.Name = reader.GetString(0).TrimEnd();
          int subType = reader.IsDBNull(2) ? 0 : Convert.ToInt32(reader.GetValue(2));
          int precision = reader.IsDBNull(4) ? 0 : Convert.ToInt32(reader.GetValue(4));
          int scale = reader.IsDBNull(5) ? 0 : -Convert.ToInt32(reader.GetValue(5));
          string charset = reader.IsDBNull(6) ? "" : " character set " + reader.GetString(6).TrimEnd();
          string type;
          switch (Convert.ToInt32(reader.GetValue(1))) {
            case 7:  type = "smallint"; break;
            case 8:  type = "int"; break;
            case 16: type = "bigint"; break;
            case 10: type = "float"; break;
            case 27: type = "double precision"; break;
            case 35: type = "timestamp"; break;
            case 14: type = "char" + charset; break;
            case 37: type = "varchar" + charset; break;
            case 261: type = "blob sub_type " + subType + (subType == 1 ? charset : ""); break;
            default: type = ""; break;
          }
          // Exact numerics are smallint, int or bigint with sub_type 1 (numeric) or 2 (decimal).
          if (type.EndsWith("int") && subType == 1)
            type = "numeric(" + precision + "," + scale + ")";
          if (type.EndsWith("int") && subType == 2 || type.StartsWith("numeric") && !dbTypes.ContainsKey(type))
            type = "decimal";
          column.SqlType = dbTypes.ContainsKey(type) ? (SqlType)dbTypes[type] : SqlType.Unknown;

          if (column.SqlType == SqlType.Decimal) {
            column.Size = precision + scale;
            column.FractionalSize = scale;
          }
          else if (!reader.IsDBNull(3))
            column.Size = Convert.ToInt32(reader.GetValue(3));
          column.IsNullable = (reader.IsDBNull(7) || Convert.ToInt32(reader.GetValue(7)) == 0)
            && (reader.IsDBNull(8) || Convert.ToInt32(reader.GetValue(8)) == 0);
          column.SqlCollation = reader.IsDBNull(9)
            ? SqlCollation.None : Driver.Utils.GetSqlCollation(reader.GetString(9).TrimEnd());
          column.AutoIncrement = generators.ContainsKey(namingManager.GetGeneratorName(tableName, column.Name));
          columns.Add(column);
        }
      }
      return (ColumnProperties[])columns.ToArray(typeof(ColumnProperties));
    }

    /// <summary>
    /// Returns the table's foreign keys with the referenced table, both column lists in segment
    /// order, and whether delete and update cascade.
    /// </summary>
    public override ForeignKeyConstraintProperties[] GetAllForeignKeyConstraints(string tableName)
    {
      ArrayList keys = new ArrayList();
      ArrayList indexes = new ArrayList();
      using (FbCommand command = CreateCommand(
        "select rc.RDB$CONSTRAINT_NAME, pk.RDB$RELATION_NAME, ref.RDB$DELETE_RULE, ref.RDB$UPDATE_RULE, rc.RDB$INDEX_NAME, pk.RDB$INDEX_NAME " +
        "from RDB$RELATION_CONSTRAINTS rc join RDB$REF_CONSTRAINTS ref on ref.RDB$CONSTRAINT_NAME = rc.RDB$CONSTRAINT_NAME " +
        "join RDB$RELATION_CONSTRAINTS pk on pk.RDB$CONSTRAINT_NAME = ref.RDB$CONST_NAME_UQ " +
        "where rc.RDB$RELATION_NAME = @p0 and rc.RDB$CONSTRAINT_TYPE = 'FOREIGN KEY' order by 1",
        tableName))
      using (IDataReader reader = command.ExecuteReader()) {
        while (reader.Read()) {
          ForeignKeyConstraintProperties key = new ForeignKeyConstraintProperties();
          key.Name = reader.GetString(0).TrimEnd();
          key.PrimaryKeyTable = reader.GetString(1).TrimEnd();
          key.OnDeleteCascade = !reader.IsDBNull(2) && reader.GetString(2).TrimEnd() == "CASCADE";
          key.OnUpdateCascade = !reader.IsDBNull(3) && reader.GetString(3).TrimEnd() == "CASCADE";
          keys.Add(key);
          indexes.Add(new string[] {reader.GetString(4).TrimEnd(), reader.GetString(5).TrimEnd()});
        }
      }
      for (int i = 0; i < keys.Count; i++) {
        ForeignKeyConstraintProperties key = (ForeignKeyConstraintProperties)keys[i];
        key.Columns = GetIndexColumns(((string[])indexes[i])[0]);
        key.PrimaryKeyTableColumns = GetIndexColumns(((string[])indexes[i])[1]);
        keys[i] = key;
      }
      return (ForeignKeyConstraintProperties[])keys.ToArray(typeof(ForeignKeyConstraintProperties));
    }

    /// <summary>
    /// Reads the ID and Value of every row of the system types table except the null row (ID 0).
    /// </summary>
    public override SysTypeProperties[] GetRegisteredClassTypes(Table table)
    {
      ArrayList types = new ArrayList();
      string id = Driver.Utils.QuoteIdentifier(table.Columns[0].Name);
      using (FbCommand command = CreateCommand("select " + id + ", " + Driver.Utils.QuoteIdentifier(table.Columns[1].Name) +
        " from " + Driver.Utils.QuoteIdentifier(table.Name) + " where " + id + " <> 0"))
      using (IDataReader reader = command.ExecuteReader()) {
        while (reader.Read()) {
          SysTypeProperties type = new SysTypeProperties();
          type.ID = Convert.ToInt32(reader.GetValue(0));
          type.Name = reader.IsDBNull(1) ? null : reader.GetString(1);
          types.Add(type);
        }
      }
      return (SysTypeProperties[])types.ToArray(typeof(SysTypeProperties));
    }

    /// <summary>
    /// Returns empty database properties; no query runs.
    /// </summary>
    public override DatabaseProperties GetDatabaseProperties(string dbName)
    {
      return new DatabaseProperties();
    }

    /// <summary>
    /// Whether the table has a row with ID 0; false without a query when the table model has no
    /// ID column.
    /// </summary>
    public override bool GetHasNullRow(Table table)
    {
      Column id = table.Columns["ID"];
      if (id == null)
        return false;
      using (FbCommand command = CreateCommand("select count(*) from " + Driver.Utils.QuoteIdentifier(table.Name) +
        " where " + Driver.Utils.QuoteIdentifier(id.Name) + " = @p0", 0))
        return Convert.ToInt64(command.ExecuteScalar()) > 0;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FirebirdExtractor"/> class.
    /// </summary>
    public FirebirdExtractor(Driver driver, IDbConnection connection, IDbTransaction transaction)
      : base(driver, connection, transaction)
    {
      dbTypes.Add("numeric(1,0)", SqlType.Boolean);
      dbTypes.Add("numeric(3,0)", SqlType.SByte);
      dbTypes.Add("numeric(4,0)", SqlType.Byte);
      dbTypes.Add("smallint", SqlType.SmallInt);
      dbTypes.Add("numeric(6,0)", SqlType.UnsignedSmallInt);
      dbTypes.Add("int", SqlType.Int32);
      dbTypes.Add("numeric(11,0)", SqlType.UInt32);
      dbTypes.Add("bigint", SqlType.Int64);
      dbTypes.Add("decimal", SqlType.Decimal);
      dbTypes.Add("float", SqlType.Float);
      dbTypes.Add("double precision", SqlType.Double);
      dbTypes.Add("numeric(6,4)", SqlType.SmallMoney);
      dbTypes.Add("numeric(15,4)", SqlType.Money);
      dbTypes.Add("timestamp", SqlType.DateTime);
      dbTypes.Add("char character set ISO8859_1", SqlType.AnsiChar);
      dbTypes.Add("varchar character set ISO8859_1", SqlType.AnsiVarChar);
      dbTypes.Add("blob sub_type 1 character set ISO8859_1", SqlType.AnsiText);
      dbTypes.Add("char character set UNICODE_FSS", SqlType.Char);
      dbTypes.Add("varchar character set UNICODE_FSS", SqlType.VarChar);
      dbTypes.Add("blob sub_type 1 character set UNICODE_FSS", SqlType.Text);
      dbTypes.Add("blob sub_type -1", SqlType.Binary);
      dbTypes.Add("blob sub_type -2", SqlType.Image);
      dbTypes.Add("blob sub_type 0", SqlType.VarBinary);
    }
  }
}

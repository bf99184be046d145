namespace DataObjects.NET
{
  /// <summary>
  /// Storage (SQL) types of columns.
  /// </summary>
  public enum SqlType
  {
    Unknown = 0,
    Boolean,
    Byte,
    SByte,
    Int16,
    UInt16,
    SmallInt,
    UnsignedSmallInt,
    Int32,
    UInt32,
    Int64,
    UInt64,
    Float,
    Double,
    Decimal,
    Money,
    SmallMoney,
    DateTime,
    SmallDateTime,
    TimeStamp,
    GUID,
    Char,
    VarChar,
    VarCharMax,
    Text,
    AnsiChar,
    AnsiVarChar,
    AnsiVarCharMax,
    AnsiText,
    Binary,
    VarBinary,
    VarBinaryMax,
    Image,
    Variant
  }
}

using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// A value of one column.
  /// </summary>
  public class ColumnValue
  {
    private Column column;
    private object value;

    /// <summary>Gets the column.</summary>
    public Column Column
    {
      get { return column; }
    }

    /// <summary>Gets the value.</summary>
    public object Value
    {
      get { return value; }
    }

    public ColumnValue(Column column, object value)
    {
      this.column = column;
      this.value = value;
    }
  }
}

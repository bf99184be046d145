using System.Collections;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// Column to value map of an insert or an update; keeps the order of addition.
  /// </summary>
  public class ColumnValueDictionary : IEnumerable
  {
    private ArrayList columns = new ArrayList();
    private Hashtable values = new Hashtable();

    /// <summary>Gets the value of the column.</summary>
    public object this[Column column]
    {
      get { return values[column]; }
    }

    /// <summary>Adds the <paramref name="value"/> of the <paramref name="column"/>.</summary>
    public void Add(Column column, object value)
    {
      values.Add(column, value);
      columns.Add(column);
    }

    /// <summary>Enumerates the <see cref="ColumnValue"/>s in the order of addition.</summary>
    public IEnumerator GetEnumerator()
    {
      ArrayList result = new ArrayList(columns.Count);
      foreach (Column column in columns)
        result.Add(new ColumnValue(column, values[column]));
      return result.GetEnumerator();
    }
  }
}

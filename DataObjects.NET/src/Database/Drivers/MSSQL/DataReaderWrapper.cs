/*
 * Forwards each IDataReader member to a reader supplied at construction. Calls that move the
 * cursor, read values or release the reader run inside the finally block of an empty try. The
 * runtime defers a Thread.Abort while a finally block runs, so such a call finishes before the
 * abort is raised instead of being cut off midway. Metadata calls such as GetSchemaTable, GetName,
 * GetOrdinal and GetData, and the property getters, are forwarded directly. Both indexers route
 * through GetValue, so they share its deferral.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

// Wrapper is needed to catch ThreadAbortException
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

namespace DataObjects.NET.Database.Drivers.MSSQL
{
  internal class DataReaderWrapper : IDataReader
  {
    /// <summary>
    /// Set once by the constructor and never replaced; the wrapper holds no other state, so closing
    /// or disposing it acts on this reader.
    /// </summary>
    private readonly IDataReader reader;

    public void Close()
    {
      // The try is empty on purpose: only the finally body gets the abort deferral, so the Close
      // call has to sit there.
      try {}
      finally
      {
        reader.Close();
      }
    }

    /// <summary>
    /// Forwarded without a finally block, so an abort can interrupt this call.
    /// </summary>
    public DataTable GetSchemaTable()
    {
      return reader.GetSchemaTable();
    }

    public bool NextResult()
    {
      bool r;
      // The result goes into a local inside the finally block and is returned after it, because
      // control cannot leave a finally block with a return statement.
      try {}
      finally
      {
        r = reader.NextResult();
      }
      return r;
    }

    public bool Read()
    {
      bool r;
      try {}
      finally
      {
        r = reader.Read();
      }
      return r;
    }

    public int Depth
    {
      get { return reader.Depth; }
    }

    public bool IsClosed
    {
      get { return reader.IsClosed; }
    }

    public int RecordsAffected
    {
      get { return reader.RecordsAffected; }
    }

    public void Dispose()
    {
      try {}
      finally
      {
        reader.Dispose();
      }
    }

    public string GetName(int i)
    {
      return reader.GetName(i);
    }

    public string GetDataTypeName(int i)
    {
      return reader.GetDataTypeName(i);
    }

    public Type GetFieldType(int i)
    {
      Type r;
      try {}
      finally
      {
        r = reader.GetFieldType(i);
      }
      return r;
    }

    public object GetValue(int i)
    {
      object r;
      try {}
      finally
      {
        r = reader.GetValue(i);
      }
      return r;
    }

    public int GetValues(object[] values)
    {
      int r;
      try {}
      finally
      {
        r = reader.GetValues(values);
      }
      return r;
    }

    public int GetOrdinal(string name)
    {
      return reader.GetOrdinal(name);
    }

    public bool GetBoolean(int i)
    {
      bool r;
      try {}
      finally
      {
        r = reader.GetBoolean(i);
      }
      return r;
    }

    public byte GetByte(int i)
    {
      byte r;
      try {}
      finally
      {
        r = reader.GetByte(i);
      }
      return r;
    }

    public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
    {
      long r;
      try {}
      finally
      {
        r = reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
      }
      return r;
    }

    public char GetChar(int i)
    {
      char r;
      try {}
      finally
      {
        r = reader.GetChar(i);
      }
      return r;
    }

    public long GetChars(int i, long fieldOffset, char[] buffer, int bufferoffset, int length)
    {
      long r;
      try {}
      finally
      {
        r = reader.GetChars(i, fieldOffset, buffer, bufferoffset, length);
      }
      return r;
    }

    public Guid GetGuid(int i)
    {
      var r = default(Guid);
      try {}
      finally
      {
        r = reader.GetGuid(i);
      }
      return r;
    }

    public short GetInt16(int i)
    {
      short r;
      try {}
      finally
      {
        r = reader.GetInt16(i);
      }
      return r;
    }

    public int GetInt32(int i)
    {
      int r;
      try {}
      finally
      {
        r = reader.GetInt32(i);
      }
      return r;
    }

    public long GetInt64(int i)
    {
      long r;
      try {}
      finally
      {
        r = reader.GetInt64(i);
      }
      return r;
    }

    public float GetFloat(int i)
    {
      float r;
      try {}
      finally
      {
        r = reader.GetFloat(i);
      }
      return r;
    }

    public double GetDouble(int i)
    {
      double r;
      try {}
      finally
      {
        r = reader.GetDouble(i);
      }
      return r;
    }

    public string GetString(int i)
    {
      string r;
      try {}
      finally
      {
        r = reader.GetString(i);
      }
      return r;
    }

    public decimal GetDecimal(int i)
    {
      decimal r;
      try {}
      finally
      {
        r = reader.GetDecimal(i);
      }
      return r;
    }

    public DateTime GetDateTime(int i)
    {
      DateTime r;
      try {}
      finally
      {
        r = reader.GetDateTime(i);
      }
      return r;
    }

    public IDataReader GetData(int i)
    {
      return reader.GetData(i);
    }

    public bool IsDBNull(int i)
    {
      bool r;
      try {}
      finally
      {
        r = reader.IsDBNull(i);
      }
      return r;
    }

    public int FieldCount
    {
      get {return reader.FieldCount;}
    }

    public object this[int i]
    {
      // Goes through GetValue rather than the reader's own indexer, so this read also runs inside
      // a finally block.
      get { return GetValue(i); }
    }

    public object this[string name]
    {
      // The name-to-ordinal step is forwarded directly; only the value read that follows runs
      // inside GetValue's finally block.
      get { return GetValue(GetOrdinal(name)); }
    }


    // Constructor

    public DataReaderWrapper(IDataReader reader)
    {
      this.reader = reader;
    }
  }
}

using System;
using System.Data;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// A driver-neutral query parameter; <see cref="Utils.ConvertParameter"/> turns it into the
  /// provider's parameter, copying only the <see cref="ChangedProperties"/>.
  /// </summary>
  [Serializable]
  public class QueryParameter
  {
    /// <summary>
    /// The properties that were set.
    /// </summary>
    [Flags]
    public enum Properties
    {
      None = 0,
      IsNullable = 0x1,
      DbType = 0x2,
      Precision = 0x4,
      Scale = 0x8,
      Size = 0x10,
      Value = 0x20
    }

    private string parameterName;
    private bool isNullable;
    private DbType dbType;
    private byte precision;
    private byte scale;
    private int size;
    private object value;
    private Properties changedProperties;

    /// <summary>Gets the name of the parameter.</summary>
    public string ParameterName
    {
      get { return parameterName; }
    }

    /// <summary>Gets or sets whether the parameter accepts null.</summary>
    public bool IsNullable
    {
      get { return isNullable; }
      set { isNullable = value; changedProperties |= Properties.IsNullable; }
    }

    /// <summary>Gets or sets the type of the parameter.</summary>
    public DbType DbType
    {
      get { return dbType; }
      set { dbType = value; changedProperties |= Properties.DbType; }
    }

    /// <summary>Gets or sets the precision.</summary>
    public byte Precision
    {
      get { return precision; }
      set { precision = value; changedProperties |= Properties.Precision; }
    }

    /// <summary>Gets or sets the scale.</summary>
    public byte Scale
    {
      get { return scale; }
      set { scale = value; changedProperties |= Properties.Scale; }
    }

    /// <summary>Gets or sets the size.</summary>
    public int Size
    {
      get { return size; }
      set { size = value; changedProperties |= Properties.Size; }
    }

    /// <summary>Gets or sets the value.</summary>
    public object Value
    {
      get { return value; }
      set { this.value = value; changedProperties |= Properties.Value; }
    }

    /// <summary>Gets the properties that were set.</summary>
    public Properties ChangedProperties
    {
      get { return changedProperties; }
    }

    public QueryParameter(string parameterName)
    {
      this.parameterName = parameterName;
    }
  }
}

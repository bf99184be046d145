using System;
using System.Security.Permissions;
using DataObjects.NET.DriverTypeSpecific;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Applies custom storage type to the property/field.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
  [Serializable]
  public class SqlTypeAttribute : DriverTypeSpecificAttribute
  {
    /// <summary>
    /// The attribute allows multiple instances on one property or field, so a member may carry more
    /// than one of these.
    /// </summary>
    private SqlType sqlType;

    /// <summary>
    /// Gets or sets the type of the SQL.
    /// </summary>
    /// <value>The type of the SQL.</value>
    public SqlType SqlType
    {
      get { return sqlType; }
      set { sqlType = value; }
    }

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    /// <param name="sqlType">Type of the SQL.</param>
    public SqlTypeAttribute(SqlType sqlType)
    {
      // Stored as given with no validation. The setter can replace the value after construction.
      this.sqlType = sqlType;
    }
  }
}

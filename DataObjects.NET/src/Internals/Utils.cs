namespace DataObjects.NET.Internals
{
  using System;
  using System.Globalization;

  /// <summary>
  /// Internal helper methods.
  /// </summary>
  public static class Utils
  {
    /// <summary>
    /// Converts <paramref name="value"/> to <paramref name="type"/> (a nullable type: to its underlying type);
    /// null and values already of that type are returned as they are.
    /// </summary>
    public static object ConvertValueToType(object value, System.Type type)
    {
      if (value == null || type.IsInstanceOfType(value))
        return value;
      return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
    }
  }
}

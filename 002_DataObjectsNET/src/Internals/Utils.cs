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
    /// Converts <paramref name="value"/> to <paramref name="type"/>; null and values already of that type
    /// are returned as they are.
    /// </summary>
    public static object ConvertValueToType(object value, System.Type type)
    {
      if (value == null || type == null || type.IsInstanceOfType(value))
        return value;
      System.Type underlyingType = Nullable.GetUnderlyingType(type);
      if (underlyingType != null)
        type = underlyingType;
      if (type.IsEnum) {
        if (value is string)
          return Enum.Parse(type, (string)value);
        return Enum.ToObject(type, value);
      }
      return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
  }
}

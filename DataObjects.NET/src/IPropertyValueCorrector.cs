namespace DataObjects.NET
{
  /// <summary>
  /// Corrects (changes) a property value on each set.
  /// </summary>
  public interface IPropertyValueCorrector
  {
    /// <summary>Returns the corrected <paramref name="value"/>.</summary>
    object CorrectValue(DataObject dataObject, string propertyName, Culture culture, object value);
  }
}

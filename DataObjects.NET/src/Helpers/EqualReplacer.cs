namespace DataObjects.NET.Helpers
{
  using System;
  using DataObjects.NET.ObjectModel;

  /// <summary>
  /// The helper <see cref="IPropertyValueCorrector"/> implementation that corrects (changes) property values on their
  /// assignment based on equality check.
  /// </summary>
  /// <remarks>Usually this class is used to convert property's <b>null</b> values to default values of specified type.
  /// In order to do this create an instance of <see cref="EqualReplacer"/> with 
  /// <see cref="SourceValue">source value</see> equal to <see langword="null"/> and target value equal to <see cref="DataObjects.NET.Attributes.PropertyAttribute.DefaultValue"/>.
  /// Then apply this instance to the required <see cref="Structure"/>(s).</remarks>
  [Serializable]
  public class EqualReplacer : IPropertyValueCorrector, DataObjects.NET.Offline.IPropertyValueCorrector
  {
    /// <summary>
    /// Either value may be null. For example, (null, 0) turns every null assignment into 0.
    /// </summary>
    private readonly object sourceValue;
    private readonly object targetValue;

    /// <summary>
    /// Gets the source value to be replaced by the <see cref="TargetValue"/>.
    /// </summary>
    public object SourceValue
    {
      get { return sourceValue; }
    }

    /// <summary>
    /// Gets the replacement for the <see cref="SourceValue"/>.
    /// </summary>
    public object TargetValue
    {
      get { return targetValue; }
    }
    #region Implementation of IPropertyValueCorrector

    /// <summary>
    /// Corrects <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in correction.</param>
    /// <param name="value">The value to correct.</param>
    /// <returns>A corrected value.</returns>
    public object CorrectValue(DataObject dataObject, string propertyName, Culture culture, object value)
    {
      return CorrectValue(value);
    }

    /// <summary>
    /// Corrects <paramref name="value"/>.
    /// </summary>
    /// <param name="dataObject">The data object the value belongs to.</param>
    /// <param name="propertyName">The name of property.</param>
    /// <param name="culture"><see cref="Culture"/> to use in correction.</param>
    /// <param name="value">The value to correct.</param>
    /// <returns>A corrected value.</returns>
    public object CorrectValue(DataObjects.NET.Offline.DataObject dataObject, string propertyName, Culture culture, object value)
    {
      return CorrectValue(value);
    }

    /// <summary>
    /// Any value that does not match is returned unchanged, including null when sourceValue is not
    /// null.
    /// </summary>
    private object CorrectValue(object value)
    {
      // object.Equals matches two nulls and otherwise requires the same boxed type. Nothing
      // converts sourceValue to the field's type, so a source of int 0 never matches a long 0.
      if (object.Equals(sourceValue, value))
        return targetValue;
      return value;
    }

    /// <summary>
    /// Calls made through the offline interface map to this explicit implementation rather than the
    /// public overload; both end in the same private logic.
    /// </summary>
    object DataObjects.NET.Offline.IPropertyValueCorrector.CorrectValue(DataObjects.NET.Offline.DataObject dataObject, string propertyName, Culture culture, object value)
    {
      return CorrectValue(value);
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="EqualReplacer"/> class.
    /// </summary>
    /// <param name="sourceValue"><see cref="SourceValue">Source value</see> to be replaced.</param>
    /// <param name="targetValue">Target value that should replace <paramref name="sourceValue"/>.</param>
    public EqualReplacer(object sourceValue, object targetValue)
    {
      this.sourceValue = sourceValue;
      this.targetValue = targetValue;
    }
  }
}

// Declarations of the offline types that in-build code names. The offline runtime is out of the build
// (see README), so these carry only the members that in-build code needs.
namespace DataObjects.NET.Offline
{
  /// <summary>
  /// Offline counterpart of <see cref="DataObjects.NET.DataObject"/> (declaration only).
  /// </summary>
  public abstract class DataObject
  {
  }

  /// <summary>
  /// Offline counterpart of <see cref="DataObjects.NET.IPropertyValueValidator"/> (declaration only).
  /// </summary>
  public interface IPropertyValueValidator
  {
  }

  /// <summary>
  /// Offline counterpart of <see cref="DataObjects.NET.IPropertyValueCorrector"/>.
  /// </summary>
  public interface IPropertyValueCorrector
  {
    /// <summary>Returns the corrected <paramref name="value"/>.</summary>
    object CorrectValue(DataObject dataObject, string propertyName, Culture culture, object value);
  }

  /// <summary>
  /// Offline counterpart of <see cref="DataObjects.NET.IPropertyAccessValidator"/> (declaration only).
  /// </summary>
  public interface IPropertyAccessValidator
  {
  }
}

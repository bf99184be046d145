using System;
using System.ComponentModel;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Base attribute for all attributes in this namespace.
  /// </summary>
  [Serializable]
  public class DataObjectAttribute : Attribute
  {
  }
}

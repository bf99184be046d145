using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Sets the length of a string or binary property.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  [Serializable]
  public class LengthAttribute : DataObjectAttribute
  {
    private int length;

    /// <summary>Gets the length.</summary>
    public int Length
    {
      get { return length; }
    }

    public LengthAttribute(int length)
    {
      this.length = length;
    }
  }
}

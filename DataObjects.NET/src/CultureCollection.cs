namespace DataObjects.NET
{
  using System;

  /// <summary>
  /// The cultures of a domain. The first culture added becomes the default one.
  /// </summary>
  [Serializable]
  public class CultureCollection : MarshalByRefCollectionBase
  {
    /// <summary>Gets the culture at the specified position.</summary>
    public Culture this[int index] {
      get { return (Culture)InnerList[index]; }
    }

    /// <summary>Gets the default culture (the first one).</summary>
    public Culture DefaultCulture {
      get { return (Culture)InnerList[0]; }
    }

    /// <summary>Adds a culture.</summary>
    public int Add(Culture culture)
    {
      return List.Add(culture);
    }

    protected override void OnInsertComplete(int index, object value)
    {
      Culture culture = (Culture)value;
      culture.index = index;
      culture.isDefault = index == 0;
    }
  }
}

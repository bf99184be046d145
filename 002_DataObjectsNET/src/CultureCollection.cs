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

    /// <summary>Gets the culture with the specified name; null if there is none.</summary>
    public Culture this[string name] {
      get {
        foreach (Culture culture in InnerList)
          if (culture.Name == name)
            return culture;
        return null;
      }
    }

    /// <summary>Gets the default culture; null while the collection is empty.</summary>
    public Culture DefaultCulture {
      get { return Count == 0 ? null : (Culture)InnerList[0]; }
    }

    /// <summary>Adds a culture.</summary>
    public int Add(Culture culture)
    {
      return List.Add(culture);
    }

    protected override void OnValidate(object value)
    {
      base.OnValidate(value);
      if (!(value is Culture))
        throw new ArgumentException("Culture expected.", "value");
    }

    protected override void OnInsertComplete(int index, object value)
    {
      Culture culture = (Culture)value;
      culture.index = index;
      culture.isDefault = index == 0;
    }
  }
}

namespace DataObjects.NET
{
  using System;
  using System.Collections;

  /// <summary>
  /// Base of the persistent types. Persistent properties are C# properties whose accessors call
  /// <see cref="GetProperty(string)"/> and <see cref="SetProperty(string, object)"/> (or their
  /// <see cref="Culture"/> overloads for translatable properties).
  /// </summary>
  [Serializable]
  public abstract class DataObject
  {
    private Key key;
    private Hashtable values = new Hashtable();

    /// <summary>Gets the key of the instance.</summary>
    public Key Key
    {
      get { return key; }
    }

    /// <summary>Gets the key of the instance without access checks.</summary>
    internal Key GetInternalKey()
    {
      return key;
    }

    /// <summary>Sets the key of the instance.</summary>
    internal void SetInternalKey(Key key)
    {
      this.key = key;
    }

    /// <summary>Gets the value of the property.</summary>
    public object GetProperty(string name)
    {
      return GetProperty(name, null);
    }

    /// <summary>Gets the value of the property in the <paramref name="culture"/> (null for a non-translatable property).</summary>
    public object GetProperty(string name, Culture culture)
    {
      return values[GetValueKey(name, culture)];
    }

    /// <summary>Sets the value of the property.</summary>
    public void SetProperty(string name, object value)
    {
      SetProperty(name, null, value);
    }

    /// <summary>Sets the value of the property in the <paramref name="culture"/> (null for a non-translatable property).</summary>
    public void SetProperty(string name, Culture culture, object value)
    {
      values[GetValueKey(name, culture)] = value;
    }

    private static string GetValueKey(string name, Culture culture)
    {
      if (name == null)
        throw new ArgumentNullException("name");
      return culture == null ? name : name + "-" + culture.Name;
    }
  }
}

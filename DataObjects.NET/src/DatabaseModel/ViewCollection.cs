using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// The views of a <see cref="Schema"/>.
  /// </summary>
  [Serializable]
  public sealed class ViewCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the view with the specified name, or null.
    /// </summary>
    public View this[string name] {
      get {
        foreach (View view in InnerList)
          if (view.Name==name)
            return view;
        return null;
      }
    }

    /// <summary>
    /// Adds a view.
    /// </summary>
    public int Add(View view)
    {
      return List.Add(view);
    }
  }
}

using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// The layers of a <see cref="View"/>.
  /// </summary>
  [Serializable]
  public sealed class ViewLayerCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Returns the first layer whose <see cref="ViewLayer.RelatedType"/> is <paramref name="type"/>, or null.
    /// </summary>
    public ViewLayer FindByType(ObjectModel.Type type)
    {
      foreach (ViewLayer layer in InnerList)
        if (layer.RelatedType==type)
          return layer;
      return null;
    }

    /// <summary>
    /// Adds a layer.
    /// </summary>
    public int Add(ViewLayer layer)
    {
      return List.Add(layer);
    }
  }
}

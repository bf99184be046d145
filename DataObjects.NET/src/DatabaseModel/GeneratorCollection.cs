using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// The generators of a <see cref="Schema"/>.
  /// </summary>
  [Serializable]
  public sealed class GeneratorCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the generator with the specified name, or null.
    /// </summary>
    public Generator this[string name] {
      get {
        foreach (Generator generator in InnerList)
          if (generator.Name==name)
            return generator;
        return null;
      }
    }

    /// <summary>
    /// Adds a generator.
    /// </summary>
    public int Add(Generator generator)
    {
      return List.Add(generator);
    }
  }
}

using System;
using System.IO;
using System.Reflection;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// Version info of a <see cref="Schema"/>: the assemblies that declare its persistent types.
  /// </summary>
  [Serializable]
  public sealed class SchemaVersionInfo
  {
    private AssemblyNameCollection assemblies = new AssemblyNameCollection();

    /// <summary>
    /// Gets the assembly names.
    /// </summary>
    public AssemblyNameCollection Assemblies {
      get { return assemblies; }
    }
  }

  /// <summary>
  /// A list of <see cref="AssemblyName"/>s, looked up by simple name.
  /// </summary>
  [Serializable]
  public sealed class AssemblyNameCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the assembly name with the specified simple name, or null.
    /// </summary>
    public AssemblyName this[string name] {
      get {
        foreach (AssemblyName an in InnerList)
          if (an.Name==name)
            return an;
        return null;
      }
    }

    /// <summary>
    /// Adds an assembly name.
    /// </summary>
    public int Add(AssemblyName assemblyName)
    {
      return List.Add(assemblyName);
    }

    /// <summary>
    /// Writes the full name of an item.
    /// </summary>
    public override void DumpItem(object item, TextWriter output, string indent)
    {
      output.WriteLine(indent + ((AssemblyName) item).FullName);
    }
  }
}

using System;
using System.Collections;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Registers new types in the SysTypes table.
  /// </summary>
  [Serializable]
  public sealed class RegisterNewTypesAction : UpdateAction
  {
    private Hashtable typeIDByName;

    /// <summary>
    /// Gets the type IDs by type name.
    /// </summary>
    public Hashtable TypeIDByName {
      get { return typeIDByName; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RegisterNewTypesAction"/> class.
    /// </summary>
    public RegisterNewTypesAction(Hashtable typeIDByName)
    {
      this.typeIDByName = typeIDByName;
    }
  }

  /// <summary>
  /// Removes old types, and the rows of their objects.
  /// </summary>
  [Serializable]
  public sealed class UnregisterOldTypesAction : UpdateAction
  {
    private Hashtable typeIDByName;

    /// <summary>
    /// Gets the type IDs by type name.
    /// </summary>
    public Hashtable TypeIDByName {
      get { return typeIDByName; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UnregisterOldTypesAction"/> class.
    /// </summary>
    public UnregisterOldTypesAction(Hashtable typeIDByName)
    {
      this.typeIDByName = typeIDByName;
    }
  }
}

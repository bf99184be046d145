using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// Stages of the database model build, announced to the object model in this order.
  /// </summary>
  [Serializable]
  public enum DatabaseModelBuildingStage
  {
    /// <summary>
    /// System tables and views are about to be built.
    /// </summary>
    SystemTablesAndViews,
    /// <summary>
    /// Type tables and views are about to be built.
    /// </summary>
    TablesAndViews,
    /// <summary>
    /// Constraints are about to be built.
    /// </summary>
    Constraints,
    /// <summary>
    /// The build is done.
    /// </summary>
    Done
  }
}

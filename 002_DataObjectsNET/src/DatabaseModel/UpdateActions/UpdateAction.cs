using System;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Base of the actions that change a database schema; an <see cref="DataObjects.NET.Database.UpdateActionTranslator"/>
  /// turns each into SQL statements.
  /// </summary>
  [Serializable]
  public abstract class UpdateAction
  {
  }
}

using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// Marks a column: <see cref="Column"/>, <see cref="ViewColumn"/> or <see cref="ViewLayerColumn"/>.
  /// </summary>
  public interface IColumn
  {
  }
}

/*
 * Declares an internal holder of three object fields and an int index, with no behavior.
 */
namespace DataObjects.NET
{
  using System;

  internal class HeapEntry
  {
    public object Key;
    public object Order;
    public object Value;
    public int Index;
  }
}

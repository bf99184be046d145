namespace DataObjects.NET.ObjectModel
{
  public sealed partial class StructFieldColumnSet
  {
    /// <summary>
    /// Copy constructor: the copy holds clones of the contained sets.
    /// </summary>
    /// <param name="source">A <see cref="StructFieldColumnSet"/> being cloned.</param>
    private StructFieldColumnSet(StructFieldColumnSet source)
      : base(source)
    {
      containedColumnSets = new ContainedColumnSetCollection(this);
      foreach (FieldColumnSet columnSet in source.containedColumnSets)
        containedColumnSets.Add((FieldColumnSet) columnSet.Clone());
    }
  }
}

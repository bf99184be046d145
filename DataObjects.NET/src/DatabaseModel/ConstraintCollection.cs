using System;

namespace DataObjects.NET.DatabaseModel
{
  /// <summary>
  /// The constraints of a <see cref="Table"/>.
  /// </summary>
  [Serializable]
  public sealed class ConstraintCollection : MarshalByRefLockableCollectionBase
  {
    /// <summary>
    /// Gets the primary key, or null.
    /// </summary>
    public PrimaryKeyConstraint PrimaryKeyConstraint {
      get {
        foreach (Constraint constraint in InnerList)
          if (constraint is PrimaryKeyConstraint)
            return (PrimaryKeyConstraint) constraint;
        return null;
      }
    }

    /// <summary>
    /// Adds a constraint.
    /// </summary>
    public int Add(Constraint constraint)
    {
      return List.Add(constraint);
    }
  }
}

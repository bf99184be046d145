using System;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// Records the activity of a <see cref="Persister"/>; created by <see cref="Driver.CreateProfiler"/>.
  /// </summary>
  public abstract class Profiler : MarshalByRefObject
  {
  }
}

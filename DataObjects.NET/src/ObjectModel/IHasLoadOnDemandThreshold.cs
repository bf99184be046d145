namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// Marks a <see cref="Field"/> whose values are loaded on demand above a threshold.
	/// </summary>
	public interface IHasLoadOnDemandThreshold
	{
	}
}

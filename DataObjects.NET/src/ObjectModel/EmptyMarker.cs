/*
 * Provides one shared instance through Value; the private constructor stops code outside the class
 * from creating others.
 */
namespace DataObjects.NET.ObjectModel
{
	internal class EmptyMarker
	{
		private EmptyMarker()
		{
		}
		static EmptyMarker instance = new EmptyMarker();
		public static EmptyMarker Value
		{
			get { return instance; }
		}
	}
}

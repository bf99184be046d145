/*
 * Holds one empty internal class in the Lucene driver namespace.
 */
namespace DataObjects.NET.FullText.Drivers.Lucene
{
	class NamespaceDoc
	{
	}
}

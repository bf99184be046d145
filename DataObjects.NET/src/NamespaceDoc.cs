namespace DataObjects.NET
{
	/// <summary>
	/// This class used to make mkdoc documentatino for namespace.
	/// </summary>
	/// <exclude/>
	internal class NamespaceDoc
	{
	}
}

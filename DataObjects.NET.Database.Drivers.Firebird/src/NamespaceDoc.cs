namespace DataObjects.NET.Database.Drivers.Firebird
{
	/// <summary>
	/// Firebird Driver
	/// </summary>
	class NamespaceDoc
	{}
}

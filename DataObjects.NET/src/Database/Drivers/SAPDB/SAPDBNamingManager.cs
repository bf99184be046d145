using System.Runtime.InteropServices;

namespace DataObjects.NET.Database.Drivers.SAPDB 
{
	/// <summary>
	/// Provides way to generate names for various database objects.
	/// </summary>
	public class SAPDBNamingManager : NamingManager
	{
		/// <summary>
		/// "Seq_" prefix followed by table and column joined with an underscore; for table Orders
		/// and column ID this gives "Seq_Orders_ID".
		/// </summary>
		private const string SequenceNameTemplate = "Seq_{0}_{1}";

		public string GetSequenceName (string tableName, string columnName)
		{
			// The joined name is passed through ShortenIdentifier, so long table and column names
			// still yield a sequence name the database will accept.
			return ShortenIdentifier (string.Format (SequenceNameTemplate, tableName, columnName));
		}

		public SAPDBNamingManager(Driver driver) : base(driver)
		{
		}
	}
}

/*
 * Reads and writes named string settings in the system info table through new commands from the
 * base class's CreateCommand, each disposed after use. Lookups take the first row with a matching
 * Name and read the second column as the value. Writing tries an update first and inserts only
 * when no row was changed, and any failure there comes back as a DatabaseDriverException. Reading
 * everything returns a Hashtable from name to value.
 */
using System;
using System.Data;
using System.Collections;
using DataObjects.NET.Exceptions;
using FirebirdSql.Data.FirebirdClient;

namespace DataObjects.NET.Database.Drivers.Firebird
{
	/// <summary>
	/// Extension of <see cref="SysInfoManager"/> for <see cref="FirebirdDriver"/>.
	/// </summary>
	public class FirebirdSysInfoManager : SysInfoManager
	{
		/// <summary>
		/// Gets the named value from SysInfo storage.
		/// </summary>
		/// <param name="name">The name of value.</param>
		/// <returns>Value retrieved.</returns>
		/// <exception cref="DatabaseDriverException">Driver is misstuned for storage interaction (typically, this is misconfigured database).</exception>
		public override string GetSysInfoValue(string name)
		{
			using (FbCommand cmd = (FbCommand)CreateCommand()) {
				// Only the first matching row is read; the value is taken from the second column
				// of select *, so the table's column order matters.
				cmd.CommandText = "Select first 1 * from " + SysInfoTableName +  " where " + NameColumn + "=@wantedname";
				// The parameter size is the name's length, so name must not be null.
				cmd.Parameters.Add("@wantedname", FbDbType.VarChar, name.Length).Value = name;
				using (IDataReader reader = cmd.ExecuteReader()) {
					if (reader.Read())
						return reader.GetString(1);
				}
			}
			// null means no row with that name exists.
			return null;
		}

		/// <summary>
		/// Sets the named value to SysInfo storage.
		/// </summary>
		/// <param name="name">The name of value.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="DatabaseDriverException">Driver is misstuned for storage interaction (typically, this is misconfigured database).</exception>
		public override void SetSysInfoValue(string name, string value)
		{
			try {
				using (FbCommand cmd = (FbCommand)CreateCommand()) {
					cmd.CommandText = "Update " + SysInfoTableName + " set " + ValueColumn + " = @value where " + NameColumn + " = @key";
					cmd.Parameters.Add("@key", FbDbType.VarChar, name.Length).Value = name;
					cmd.Parameters.Add("@value", FbDbType.Text, value.Length).Value = value;

					// No row updated means the name is new, so the same command, with the same key
					// and value parameters, is rerun as an insert.
					if (cmd.ExecuteNonQuery() == 0) {
						cmd.CommandText = "Insert into " + SysInfoTableName + "(" + NameColumn + ", " + ValueColumn + ") values (@key,@value)";
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception e) {
				// Any failure, including the update or insert, is rethrown as a
				// DatabaseDriverException carrying the original message.
				throw new DatabaseDriverException("Couldn't grab System Info (" + e.Message + ").");
			}
		}

		/// <summary>
		/// Gets all values from SysInfo storage.
		/// </summary>
		/// <returns>Storage set into Hashtable.</returns>
		/// <exception cref="DatabaseDriverException">Driver is misstuned for storage interaction (typically, this is misconfigured database).</exception>
		public override Hashtable GetAllSysInfo()
		{
			Hashtable ht = new Hashtable();

			using (FbCommand cmd = (FbCommand)CreateCommand()) {
				cmd.CommandText = "Select * from " + SysInfoTableName;

				using (IDataReader reader = cmd.ExecuteReader()) {
					while (reader.Read())
						ht.Add(reader.GetString(0), reader.GetString(1));
					reader.Close();
				}
			}

			return ht;
		}

		/// <summary>
		/// The quoted Name and Value column names, as the naming mode gives them.
		/// </summary>
		private string NameColumn
		{
			get { return Driver.Utils.QuoteIdentifier(Driver.NamingManager.ApplyNamingMode("Name")); }
		}

		private string ValueColumn
		{
			get { return Driver.Utils.QuoteIdentifier(Driver.NamingManager.ApplyNamingMode("Value")); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FirebirdSysInfoManager"/> class.
		/// </summary>
		/// <param name="driver"><see langword="SybInfo"/> manger host driver.</param>
		/// <param name="connection">Connection for interaction with storage.</param>
		/// <param name="transaction">Transaction in which to perform operations.</param>
		public FirebirdSysInfoManager(Driver driver, IDbConnection connection, IDbTransaction transaction)
			: base(driver, connection, transaction)
		{
		}
	}
}

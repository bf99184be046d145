using System;
using System.Collections;
using System.Data;
using System.Data.Odbc;
using DataObjects.NET.Database.Drivers.SqlServer;
using DataObjects.NET.Exceptions;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.Database.Drivers.SAPDB
{
	/// <summary>
	/// <see cref="SysInfoManager"/> for SAP DB.
	/// </summary>
	public class SAPDBSysInfoManager: SysInfoManager
	{
		/// <summary>
		/// Gets the value of system information by its name from the database.
		/// </summary>
		public override string GetSysInfoValue(string name)
		{
			IDataReader reader = null;
			string result = null;
			OdbcCommand cmd = (OdbcCommand)this.CreateCommand();
			// rowno limits the inner result to the first matching row, so a duplicate name still
			// yields one value. The select puts "nn" first, so index 1 is the table's "Name" and
			// index 2 its "Value".
			cmd.CommandText = "Select * from  (Select rowno \"nn\", * from " + QuoteName(Driver.Domain.DatabaseModel.SysInfoTable.Name) + 
								" where \"Name\" = ?) where \"nn\" <= 1";

			OdbcParameter parameter = new OdbcParameter();
			parameter.Value = name;
			parameter.OdbcType = OdbcType.NVarChar;
			// Size is set to the exact string length; a null name throws here before any query
			// runs.
			parameter.Size = name.Length;
			cmd.Parameters.Add(parameter);
			try 
			{
				reader = cmd.ExecuteReader();
				IDataRecord rec = reader;
				// An unknown name leaves the result null, which SetSysInfoValue reads as "insert
				// needed".
				if (reader.Read())
					result = rec.GetString(2);
			} 
			catch (Exception e) 
			{
				// Any failure is rethrown as a driver exception that keeps only the original
				// message.
				throw new DatabaseDriverException("Couldn't get System Info (" + e.Message + ").");
			} 
			finally 
			{
				if (reader!=null)
					reader.Close();
			}

			return result;
		}

		/// <summary>
		/// Sets the value of system information in the database by its name.
		/// </summary>
		/// <exception cref="ArgumentException"><paramref name="name"/> is incorrect.</exception>
		public override void SetSysInfoValue(string name, string value)
		{
			OdbcCommand cmd = (OdbcCommand)this.CreateCommand();
			// Insert or update is chosen by a prior read on a separate command, so the two steps
			// are not atomic.
			if (GetSysInfoValue(name)==null)
			{
				// The insert lists no columns, so it relies on the table's column order being name
				// then value.
				cmd.CommandText = "Insert into " + QuoteName(Driver.Domain.DatabaseModel.SysInfoTable.Name) + " values (?,?)";
				OdbcParameter parameter = new OdbcParameter();
				parameter.Value = name;
				parameter.OdbcType = OdbcType.NVarChar;
				parameter.Size = name.Length;
				cmd.Parameters.Add(parameter);

				parameter = new OdbcParameter();
				parameter.Value = value;
				parameter.OdbcType = OdbcType.NVarChar;
				// A null value throws here on Length.
				parameter.Size = value.Length;
				cmd.Parameters.Add(parameter);
			}
			else
			{
				cmd.CommandText = "Update " + QuoteName(Driver.Domain.DatabaseModel.SysInfoTable.Name) + " set Value = ? where \"Name\" = ?";
				OdbcParameter parameter = new OdbcParameter();
				parameter.Value = value;
				parameter.OdbcType = OdbcType.NVarChar;
				parameter.Size = value.Length;
				cmd.Parameters.Add(parameter);

				parameter = new OdbcParameter();
				parameter.Value = name;
				parameter.OdbcType = OdbcType.NVarChar;
				parameter.Size = name.Length;
				cmd.Parameters.Add(parameter);
			}
			try 
			{
				cmd.ExecuteNonQuery();
			} 
			catch (Exception e) 
			{
				throw new DatabaseDriverException("Couldn't grab System Info (" + e.Message + ").");
			} 
		}

		/// <summary>
		/// Gets all system information from the database.
		/// </summary>
		/// <returns><see cref="Hashtable"/> with all values.</returns>
		public override Hashtable GetAllSysInfo()
		{
			IDataReader reader = null;
			Hashtable result = new Hashtable();
			OdbcCommand cmd = (OdbcCommand)this.CreateCommand();
			cmd.CommandText = "Select * from " + QuoteName(Driver.Domain.DatabaseModel.SysInfoTable.Name);

			try 
			{
				reader = cmd.ExecuteReader();
				IDataRecord rec = reader;
				// Column 0 is the name and column 1 the value; a repeated name makes Hashtable.Add
				// throw, which is reported as a driver exception.
				while (reader.Read())
					result.Add(rec.GetString(0), rec.GetString(1));
			} 
			catch (Exception e) 
			{
				throw new DatabaseDriverException("Couldn't grab System Info (" + e.Message + ").");
			} 
			finally 
			{
				if (reader!=null)
					reader.Close();
			}

			return result;
		}

		/// <summary>
		/// Wraps a name in double quotes for a quoted identifier; embedded quotes are not escaped.
		/// </summary>
		private static string QuoteName(string s) 
		{
			return "\"" +s+ "\"";
		}

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="SAPDBSysInfoManager"/>.
		/// </summary>
		/// <param name="connection">The <see cref="IDbConnection"/> object.</param>
		/// <param name="transaction">The <see cref="IDbTransaction"/> object.</param>
		/// <param name="driver">The <see cref="Driver"/> object.</param>
		public SAPDBSysInfoManager(Driver driver, IDbConnection connection, IDbTransaction transaction)
			: base(driver, connection, transaction)
		{
		}

		#endregion
	}
}

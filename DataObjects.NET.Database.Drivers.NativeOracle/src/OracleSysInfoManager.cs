/*
 * Each method gets a command from the base class's CreateCommand, casts it to OracleCommand and
 * builds SQL against SysInfoTableName with named parameters. A write first tries an update and
 * then runs an insert on the same command only when no row changed. Every exception, including
 * ones raised while building parameters, reaches the caller as DatabaseDriverException with the
 * original message text.
 */
#region Using directives

using System;
using System.Collections;
using System.Data;

using Oracle.DataAccess.Client;
using DataObjects.NET.Core;
using DataObjects.NET.Configuration;
using DataObjects.NET.Exceptions;

#endregion


namespace DataObjects.NET.Database.Drivers.NativeOracle
{
    public class OracleSysInfoManager: SysInfoManager
	{
        #region Methods: SysInfoManager.

        /// <inheritdoc/>
        public override string GetSysInfoValue(string name) 
		{
			try 
            {
                using (OracleCommand command = (OracleCommand)CreateCommand()) 
                {
                    command.BindByName = true;
					command.CommandText = "Select \"Name\", \"Value\" from " + SysInfoTableName +
						" where \"Name\" = :wantedname and rownum <= 1";
					// A null name fails here at name.Length, and the catch below wraps that error.
					command.Parameters.Add("wantedname", OracleDbType.Varchar2, name.Length)
						.Value = name;
					using (IDataReader r = command.ExecuteReader()) 
					{
						// A missing row and a row whose Value is NULL both lead to the null return
						// below.
						if(r.Read() && !r.IsDBNull(1))
							return r.GetString(1);
					}
                }
            } 
			catch (Exception exception) 
			{
				throw new DatabaseDriverException("Couldn't get System Info (" + exception.Message + ").");
			}
			return null;
		}

        /// <inheritdoc/>
        public override void SetSysInfoValue(string name, string value) 
		{
			try 
            {
                using (OracleCommand command = (OracleCommand)CreateCommand()) 
                {
                    // The parameters are added key first while the SQL names :value first, so only
                    // binding by name pairs them correctly.
                    command.BindByName = true;
					command.CommandText = "Update " + SysInfoTableName + " set \"Value\" = :value where \"Name\" = :key";
					command.Parameters.Add("key", OracleDbType.Varchar2, name.Length).Value = name;
					command.Parameters.Add("value", OracleDbType.NClob, value.Length).Value = value;
					// ExecuteNonQuery returns the affected row count, so 0 means no row has this
					// name; the insert reuses both parameters and relies on the table's column
					// order being Name, Value.
					if (command.ExecuteNonQuery() == 0) 
					{
						command.CommandText = "Insert into " + SysInfoTableName + " values (:key,:value)";
						command.ExecuteNonQuery();
					}
                }
            } 
			catch (Exception exception) 
			{
				throw new DatabaseDriverException("Couldn't grab System Info (" + exception.Message + ").");
			}
		}

        /// <inheritdoc/>
        public override Hashtable GetAllSysInfo() 
		{
            Hashtable result = new Hashtable();
			try 
            {
                using (OracleCommand command = (OracleCommand)CreateCommand()) 
                {
                    command.BindByName = true;
					command.CommandText = "SELECT * from " + SysInfoTableName;
					using (IDataReader r = command.ExecuteReader()) 
					{
						while(r.Read())
						{
							// SELECT * is read by position, with column 0 as the name; a repeated
							// name makes Hashtable.Add throw, and that error is wrapped like the
							// others.
							result.Add(r.GetString(0), r.IsDBNull(1) ? null : r.GetString(1));
						}
					}
                }
            } 
			catch (Exception exception) 
			{
				throw new DatabaseDriverException("Couldn't grab System Info (" + exception.Message + ").");
			}
				return result;
		}

        #endregion


        // Constructors

        public OracleSysInfoManager(Driver driver, IDbConnection connection, IDbTransaction transaction)
            : base(driver, connection, transaction)
        {
        }
    }
}

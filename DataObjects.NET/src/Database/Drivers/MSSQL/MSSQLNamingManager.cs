using System;
using System.Security.Cryptography;
using DO=DataObjects.NET;
using DataObjects.NET;
using DataObjects.NET.Database;
using DM = DataObjects.NET.DatabaseModel;
using TypeInfo = DataObjects.NET.ObjectModel.Type;
using DataObjects.NET.ObjectModel;

namespace DataObjects.NET.Database.Drivers.MSSQL {
	#region MSSQLNamingManager

	/// <summary>
	/// Class for helping with database objects naming for Microsoft SQL Server driver.
	/// </summary>
	public class MSSQLNamingManager : NamingManager {	
		#region Constructor

		/// <summary>
		/// Initializes a new instance of <see cref="MSSQLNamingManager"/> class.
		/// </summary>
		/// <param name="driver">The <see cref="DataObjects.NET.Database.Driver"/> this class is bound to.</param>
		public MSSQLNamingManager(Driver driver) : base(driver) {}
		#endregion
	}
	#endregion
}

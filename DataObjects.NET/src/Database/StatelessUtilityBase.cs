using System;

namespace DataObjects.NET.Database {
	/// <summary>
	/// Base class for utility objects bound to a database driver that keep no state.
	/// </summary>
	public abstract class StatelessUtilityBase : MarshalByRefObject {
		/// <summary>
		/// Fixed at construction; there is no setter.
		/// </summary>
		private Driver driver;

		/// <summary>
		/// The <see cref="DataObjects.NET.Database.Driver"/> this class is bound to.
		/// </summary>
		public Driver Driver {
			get { return driver; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StatelessUtilityBase"/> class.
		/// </summary>
		/// <param name="driver">The <see cref="DataObjects.NET.Database.Driver"/> this class is bound to.</param>
		public StatelessUtilityBase(Driver driver) {
			// Null is rejected here, so Driver never returns null to derived utilities such as
			// NamingManager.
			if (driver == null)
				throw new ArgumentNullException("driver");
			this.driver = driver;
		}
	}
}

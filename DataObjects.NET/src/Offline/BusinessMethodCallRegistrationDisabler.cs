using System;

namespace DataObjects.NET.Offline
{
	/// <summary>
	/// While this disabler is not disposed, business method calls will not be registered. 
	/// </summary>
	internal class BusinessMethodCallRegistrationDisabler : IDisposable
	{
		ObjectSet objectSet;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BusinessMethodCallRegistrationDisabler"/> type.
		/// </summary>
		/// <param name="osbObject">An object set bound object the object set of wich should register business methdo calls.</param>
		/// <exception cref="ArgumentNullException"><paramref name="osbObject"/> is a null reference.</exception>
		internal BusinessMethodCallRegistrationDisabler(ObjectSetBoundObject osbObject)
		{
			if (osbObject == null)
			{
				throw new ArgumentNullException("osbObject");
			}
			objectSet = osbObject.ObjectSet;
			// Registration stays off from here until Dispose. Wrap the disabler in a using block
			// so it is re-enabled even when an exception is thrown.
			objectSet.DisableBusinessMethodCallRegistration();
		}

		#endregion

		#region IDisposable implementation

		void IDisposable.Dispose()
		{
			// Nulling objectSet makes later Dispose calls do nothing. The lock stops two
			// concurrent calls from both re-enabling registration.
			if (objectSet != null)
			{
				lock (this)
				{
					if (objectSet != null)
					{
						objectSet.EnableBusinessMethodCallRegistration();
						objectSet = null;
					}
				}
			}
		}
		#endregion
	}
}

using System;

namespace DataObjects.NET.Database.Drivers.Firebird
{
  /// <summary>
  /// Version of the Firebird server.
  /// </summary>
  public class FirebirdVersion : Version
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FirebirdVersion"/> class.
    /// </summary>
    /// <param name="productVersion">The server version, e.g. 3.0.11.33637.</param>
    public FirebirdVersion(System.Version productVersion) : base(productVersion)
    {
    }
  }
}

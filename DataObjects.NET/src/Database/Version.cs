using System;


namespace DataObjects.NET.Database
{
  /// <summary>
  /// Defines database version utility.
  /// </summary>
  public abstract class Version
  {
    private System.Version productVersion;

    /// <summary>
    /// Gets the product version.
    /// </summary>
    /// <value>The product version.</value>
    public System.Version ProductVersion {
      get { return productVersion;}
    }

    /// <summary>
    /// Returns the product version as a string.
    /// </summary>
    public override string ToString()
    {
      return productVersion.ToString();
    }

    /// <summary>
    /// Initializes a new instance of <see cref="Version"/>.
    /// </summary>
    /// <param name="productVersion">The productVersion.</param>
    protected Version(System.Version productVersion)
    {
      // Stored as given, with no null check. A null version makes ToString throw.
      this.productVersion = productVersion;
    }
  }
}

using System;
using System.Security.Permissions;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Defines additional attribute which must be set on the proxy class.
  /// </summary>
  [AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter,
    AllowMultiple = true,
    Inherited = false)]
  [Serializable]
  public class ProxyAttributeAttribute : DataObjectAttribute
  {
    private Type type;
    /// <summary>
    /// Starts empty rather than null. The parameterless and single-type constructors therefore
    /// expose empty arrays.
    /// </summary>
    private string[] paramNames = new String[0];
    private object[] paramValues = new object[0];

    /// <summary>
    /// Gets or sets the type of the attribute to be applied to the proxy.
    /// </summary>
    /// <value>The type of the proxy attribute.</value>
    public Type Type
    {
      get { return type; }
      set { type = value; }
    }

    /// <summary>
    /// Gets the names of the attribute's constructor params.
    /// </summary>
    /// <value>The names of the constructor params.</value>
    public string[] ParamNames
    {
      get { return paramNames; }
    }

    /// <summary>
    /// Gets the values of the attribute's constructor params.
    /// </summary>
    /// <value>The values of the constructor params.</value>
    public object[] ParamValues
    {
      get { return paramValues; }
    }

    /// <summary>
    /// Initializes a new instance of this class.
    /// <see cref="Type"/> property must be explicitly initialized
    /// after this constructor has been used to create attribute instance.
    /// </summary>
    public ProxyAttributeAttribute()
    {
      // Assigns through the property. The value is null, the same as the field's default.
      Type = null;
    }

    /// <summary>
    /// Initializes a new instance of this class with specified <see cref="Type"/> for 
    /// the attribute to be applied to the proxy.
    /// </summary>
    /// <param name="type">The type of attribute to be applied to the proxy.</param>
    public ProxyAttributeAttribute(Type type)
    {
      this.Type = type;
    }

    /// <summary>
    /// Initializes a new instance of this class with specified <see cref="Type"/> for 
    /// the attribute to be applied to the proxy.
    /// </summary>
    /// <param name="type">The type of attribute to be applied to the proxy.</param>
    /// <param name="parameters">The parameters for the attribute constructor (if any).
    /// The number of parameters must be even because they must be specified as
    /// a series of name/value pairs.</param>
    public ProxyAttributeAttribute(Type type, params object[] parameters)
    {
      this.Type = type;
      // Parameters come as name/value pairs, so the pair count is half the length, rounded down.
      // With 5 parameters, 2 pairs are read and the fifth element is ignored.
      int numParams = parameters.Length/2;

      // These allocations replace the empty default arrays. Both arrays always have the same
      // length, one slot per pair.
      this.paramNames = new string[numParams];
      this.paramValues = new object[numParams];

      for (int index = 0; index < numParams; index++)
      {
        // Names sit at even positions and values at the following odd positions. A name that is
        // not a string becomes null through "as".
        string paramName = parameters[index*2] as string;
        object paramValue = parameters[index*2 + 1];

        // An empty name is stored as null, the same as a missing or non-string name.
        paramNames[index] = ((paramName == "")) ? null : paramName;
        paramValues[index] = paramValue;
      }
    }
  }
}

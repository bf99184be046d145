using System;
using System.Reflection;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// This attribute is a base for each attribute determining an object utilized instead of type argument.
  /// </summary>
  [Serializable]
  public abstract class AssociatedObjectAttribute : DataObjectAttribute
  {
    /// <summary>
    /// Starts as an empty array, so a constructor that gets no arguments still yields a non-null
    /// value. Only the setter can store null.
    /// </summary>
    private object[] constructorArguments = new object[0];
    private Type associatedObjectType;

    /// <summary>
    /// Associated object type.
    /// </summary>
    public Type AssociatedObjectType {
      get { return associatedObjectType; }
      set { associatedObjectType = value; }
    }

    /// <summary>
    /// Collection of arguments to pass to associated object's constructor.<br/>
    /// Value of this property can be <see langword="null" />.
    /// </summary>
    public object[] ConstructorArguments {
      get { return constructorArguments; }
      set { constructorArguments = value; }
    }

    /// <summary>
    /// Creates instance of associated object constructed using the specified <see cref="ConstructorArguments"/>.
    /// </summary>
    /// <returns>Instance of associated object.</returns>
    /// <exception cref="MissingMethodException">There is missing constructor for <see cref="AssociatedObjectType"/> 
    /// that matches <see cref="ConstructorArguments"/>.</exception>
    public object CreateAssociatedObject()
    {
      object[] constructorArgumentsToUse = constructorArguments;
      // A null array set through the property is treated as no arguments, which asks for a
      // parameterless constructor.
      if (constructorArgumentsToUse==null)
        constructorArgumentsToUse = new object[0];
      
      try
      {
        // A null name with CreateInstance calls a constructor. NonPublic lets private and
        // protected constructors be chosen, matched against the runtime types of the arguments.
        return associatedObjectType.InvokeMember(
          null,
          BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public |
            BindingFlags.NonPublic | BindingFlags.CreateInstance,
          null, null, constructorArgumentsToUse);
      }
      catch (TargetInvocationException e)
      {
        // Unwraps the reflection wrapper so callers see the exception the constructor itself
        // threw.
        throw e.InnerException;
      }
    }
    
    // Constructors

    /// <summary>
    /// <see cref="AssociatedObjectAttribute"/> constructor
    /// </summary>
    /// <param name="associatedObjectType"><see cref="AssociatedObjectType"/></param>
    /// <param name="constructorArguments"><see cref="ConstructorArguments"/></param>
    protected AssociatedObjectAttribute(Type associatedObjectType, params object[] constructorArguments)
    {
      this.associatedObjectType = associatedObjectType;
      if (constructorArguments!=null)
        this.constructorArguments = constructorArguments;
    }

    /// <summary>
    /// <see cref="AssociatedObjectAttribute"/> constructor
    /// </summary>
    /// <param name="associatedObjectType"><see cref="AssociatedObjectType"/></param>
    protected AssociatedObjectAttribute(Type associatedObjectType)
    {
      this.associatedObjectType = associatedObjectType;
    }
  }
}

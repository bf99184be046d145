/*
 * Declares an attribute for properties that records an access type and a set of access checkpoints
 * next to a control type and that type's constructor arguments. The control type and arguments are
 * kept by the AssociatedObjectAttribute base, whose CreateAssociatedObject later builds the
 * control by reflection from exactly the array stored here. The many overloads let a usage site
 * pass up to two constants of a primitive type, string or object, or three or four of any kind.
 * Each overload packs its values into a new object array in argument order and forwards to the one
 * main constructor, which hands the array to the base and then stores the two settings. A property
 * may carry several of these attributes, and the usage marks them as inherited.
 */
using System;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// This attribute marks property of some kind for checking access level provided by some special control.
  /// </summary>
  [Serializable]
  [AttributeUsage(
    AttributeTargets.Property,
    AllowMultiple = true,
    Inherited = true)]
  public class AccessValidatorAttribute : AssociatedObjectAttribute
  {
    /// <summary>
    /// Holds the access type returned by AccessType. Every constructor here chains to the main one,
    /// which assigns this field from its argument.
    /// </summary>
    private AccessType accessType = AccessType.ReadWrite;
    /// <summary>
    /// Holds the checkpoints returned by AccessCheckPoints. It is assigned from the main
    /// constructor's singular accessCheckPoint parameter, and no value is checked, so whatever enum
    /// value the usage site passes is stored unchanged.
    /// </summary>
    private AccessCheckPoint accessCheckPoints = AccessCheckPoint.All;

    /// <summary>
    /// Access type requested to property value get or assign.
    /// </summary>
    public AccessType AccessType {
      // Read-only, so a usage site cannot set it as a named attribute argument. The value is fixed
      // by the positional argument chosen at construction.
      get { return accessType; }
    }

    /// <summary>
    /// Access checkpoints.
    /// </summary>
    public AccessCheckPoint AccessCheckPoints {
      // Read-only like AccessType. Code that reads the attribute gets back exactly the
      // AccessCheckPoint value given to the constructor, with nothing combined or defaulted here.
      get { return accessCheckPoints; }
    }

    /// <summary>
    /// <see cref="AccessValidatorAttribute"/> constructor
    /// </summary>
    /// <param name="accessType">Access type.</param>
    /// <param name="accessCheckPoint">Access checkpoints.</param>
    /// <param name="type">Control type - see <see cref="AssociatedObjectAttribute.AssociatedObjectType"/></param>
    /// <param name="constructorArguments">Constructor arguments - see <see cref="AssociatedObjectAttribute.ConstructorArguments"/></param>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, 
      Type type, params object[] constructorArguments)
      : base(type, constructorArguments)
    {
      // Runs after the base constructor has stored the control type and the argument array. The
      // base keeps the array reference it receives, so the array built by an overload is the one
      // ConstructorArguments returns. If null is passed for the array, the base keeps its own
      // empty array instead.
      this.accessType = accessType;
      // Assigned last, with nothing depending on the order of these two assignments. Neither
      // assignment validates its value.
      this.accessCheckPoints = accessCheckPoint;
    }

    #region Seria AccessType(, Single with AccessType(, Double with AccessType(, Triple with AccessType))) overloads

    // AccessType, AccessCheckPoint, Type

    /// <summary>
    /// <see cref="AccessValidatorAttribute"/> constructor
    /// </summary>
    /// <param name="accessType">Access type.</param>
    /// <param name="accessCheckPoint">Access checkpoints.</param>
    /// <param name="type">Control type - see <see cref="AssociatedObjectAttribute.AssociatedObjectType"/></param>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type)
      : this(accessType, accessCheckPoint, type, new object[0])
    {
    }

    #region Single
    #region Single object overloads

    /// <summary>
    /// A string literal binds here rather than to the object overload because string is the more
    /// specific type. The value becomes element 0, so CreateAssociatedObject looks for a control
    /// constructor that takes one string.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    /// <summary>
    /// This is the fallback for a single argument that matches no typed overload, such as
    /// typeof(Foo) or an enum constant. An enum value is boxed with its own enum type, because an
    /// enum has no implicit conversion to the integral overloads.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    #endregion

    #region Single non-object overloads

    /// <summary>
    /// An integer literal never lands here, because the int overload is an exact match for it. A
    /// cast such as (byte)7 is needed, which stores a boxed Byte and not an Int32.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    /// <summary>
    /// A character literal such as 'x' binds here and is boxed as Char. char also converts
    /// implicitly to the wider integral and floating types, but an exact match wins overload
    /// resolution.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    /// <summary>
    /// Like the byte overload, this needs a cast such as (short)3. Without the cast the literal
    /// goes to the int overload and the control receives an Int32.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    /// <summary>
    /// An unsuffixed integer literal such as 42 binds here, giving new object[] { 42 } with runtime
    /// type Int32. The control type therefore needs a constructor whose parameter can take an
    /// Int32.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    /// <summary>
    /// This takes a long value such as 5L. A plain int value does not come here, since the int
    /// overload matches it exactly.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    /// <summary>
    /// A float literal such as 2.5f binds here. An unsuffixed real literal is a double and has no
    /// implicit conversion to float, so it goes to the double overload instead.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    /// <summary>
    /// An unsuffixed real literal such as 2.5 binds here and is boxed as Double.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    /// <summary>
    /// The constants true and false bind here and are boxed as Boolean. This completes the
    /// single-argument set of ten types: object, string, byte, char, short, int, long, float,
    /// double and bool.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1)
      : this(accessType, accessCheckPoint, type, new object[] { arg1 })
    {
    }

    #endregion
    #endregion

    #region Double
    #region Double object overloads

    /// <summary>
    /// This is the two-argument fallback, used when no typed pair matches. For example (typeof(A),
    /// typeof(B)) yields an array holding the two Type objects in that order.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    #endregion

    #region Double non-object overloads

    /// <summary>
    /// This starts the pairs whose first argument is object and whose second is typed. The first
    /// value keeps its own runtime type, and the second is boxed with the declared type, for
    /// example (typeof(A), (byte)1) gives { A, Byte 1 }.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// With an object first argument, an integer literal second argument binds here. For example
    /// (typeof(A), 3) gives { typeof(A), 3 } with the second element an Int32.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// With an object first argument, a boolean second argument binds here. This is the last of the
    /// eight value-typed second arguments in the object-first group.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    #endregion

    #region Combinations with string

    /// <summary>
    /// A string second argument binds here rather than to the object pair because string is more
    /// specific. This closes the ten object-first pairs.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This starts the groups whose first argument is a primitive type or string. Each of those
    /// nine first types is paired with all ten second types, so together with the object-first
    /// group the two-argument overloads cover all 100 ordered pairs.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// Both arguments need casts here, because plain integer literals select the int overloads. For
    /// example ((byte)1, (byte)2) gives two boxed Byte values.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This pairs a byte with a string. Element order always follows argument order, so ((byte)1,
    /// "a") gives { 1, "a" } and not the reverse.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, byte arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This starts the char-first group. For example ('a', typeof(T)) binds here because Type has
    /// no typed overload and converts only to object.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This takes a character followed by an integer literal. For example ('a', 1) resolves here
    /// exactly, and neither value is converted into the other's type.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This pairs a char with a string. Note that 'a' and "a" differ: the first is boxed as Char
    /// and the second stays a String, so they can match different control constructors.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, char arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This starts the short-first group. The first argument needs a cast such as (short)1 to reach
    /// any of these overloads.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, short arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This starts the int-first group, which is the most common group for unsuffixed integer
    /// literals.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// Two unsuffixed integer literals such as (1, 2) bind here and give { 1, 2 } as two Int32
    /// values.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This takes an int then a long, for example (1, 2L). The second element keeps type Int64 and
    /// is not narrowed.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// An integer literal followed by a real literal, for example (1, 2.0), binds here and gives
    /// Int32 then Double.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This takes an int then a string, for example (1, "a"), which gives { 1, "a" }.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, int arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This starts the long-first group. The first argument needs to be a long value such as 5L.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, long arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This starts the float-first group. The first argument needs an f suffix, since an unsuffixed
    /// real literal goes to the double-first overloads.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, float arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This starts the double-first group, which unsuffixed real literals such as 2.5 select for
    /// the first position.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, double arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This starts the bool-first group. For example (true, typeof(T)) gives a boxed Boolean
    /// followed by the Type.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// Two boolean constants such as (true, false) bind here and give two Boolean values.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, bool arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This starts the string-first group. For example ("a", typeof(T)) binds here, with the string
    /// kept as a String.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, object arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, byte arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, char arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, short arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This takes a string then an int, for example ("name", 5), which gives { "name", 5 } in that
    /// order.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, int arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, long arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, float arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, double arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, bool arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// Two string literals bind here. This is the last of the 100 two-argument pairs.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, string arg1, string arg2)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2 })
    {
    }

    /// <summary>
    /// This is the only three-argument overload, so each value is converted to object. For example
    /// (1, "a", true) stores Int32, String and Boolean. It takes precedence over the params
    /// constructor because a normal-form match beats an expanded params match.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, object arg2, object arg3)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2, arg3 })
    {
    }

    /// <summary>
    /// This is the only four-argument overload, and it boxes each value as it is. Calls with five
    /// or more arguments bind to the main constructor through its params array, and that array
    /// reaches the base without an extra copy being made here.
    /// </summary>
    public AccessValidatorAttribute(AccessType accessType, AccessCheckPoint accessCheckPoint, Type type, object arg1, object arg2, object arg3, object arg4)
      : this(accessType, accessCheckPoint, type, new object[] { arg1, arg2, arg3, arg4 })
    {
    }

    #endregion

    #endregion

    #endregion
  }
}

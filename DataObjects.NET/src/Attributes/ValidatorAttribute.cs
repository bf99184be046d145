/*
 * Declares a property attribute that names a type plus constant values and forwards both to the
 * AssociatedObjectAttribute base constructors. AllowMultiple = true lets one property stack
 * several instances, each with its own type and values. The only state added here is a
 * disableSecurity flag, exposed read-only. The constructors cover the type alone, a single value
 * of ten types, every ordered pair of those types, Object-only lists of three and four, and a
 * params list; the overload that runs is fixed at compile time by the static types of the written
 * constants.
 */
using System;
using System.Security;
using DataObjects.NET;
using DataObjects.NET.Core;
using DataObjects.NET.Helpers;

namespace DataObjects.NET.Attributes
{
  /// <summary>
  /// Inherited = true lets inheritance-aware lookups on an overriding property in a derived class
  /// still find these instances.
  /// </summary>
  [Serializable]
  [AttributeUsage(AttributeTargets.Property,
                  AllowMultiple = true,
                  Inherited = true)]
  public class ValidatorAttribute : AssociatedObjectAttribute
  {
    /// <summary>
    /// Starts false; being private, it is read by other code only through DisableSecurity.
    /// </summary>
    private bool disableSecurity = false;

    /// <summary>
    /// Getter-only, so a usage site cannot set it as a named argument: [Validator(typeof(X),
    /// DisableSecurity = true)] does not compile, because named attribute arguments need a public
    /// read-write property or field.
    /// </summary>
    public bool DisableSecurity
    {
      get { return disableSecurity; }
    }

    /// <summary>
    /// Receives five or more values as one object array, e.g. (typeof(X), "a", "b", "c", "d", "e")
    /// gives five strings. An explicit object[] argument also binds here in normal form, since
    /// object[] is an identity match.
    /// </summary>
    public ValidatorAttribute(Type type, params object[] constructorArguments)
      : base (type, constructorArguments)
    {
    }

    /// <summary>
    /// Form with the type alone; no values reach the base.
    /// </summary>
    public ValidatorAttribute(Type type)
      : base(type)
    {
    }

    /// <summary>
    /// Takes a single value whose static type matches none of the nine typed single overloads, such
    /// as an enum member or typeof(Y); both convert to Object.
    /// </summary>
    public ValidatorAttribute(Type type, Object arg1)
      : base(type, arg1)
    {
    }

    /// <summary>
    /// (byte)255 binds here; a bare 255 is an int and goes to the int overload.
    /// </summary>
    public ValidatorAttribute(Type type, byte arg1)
      : base(type, arg1)
    {
    }

    public ValidatorAttribute(Type type, char arg1)
      : base(type, arg1)
    {
    }

    /// <summary>
    /// (short)-1 binds here, but -(short)1 does not: unary minus promotes short to int, so that
    /// expression reaches the int overload.
    /// </summary>
    public ValidatorAttribute(Type type, short arg1)
      : base(type, arg1)
    {
    }

    public ValidatorAttribute(Type type, int arg1)
      : base(type, arg1)
    {
    }

    /// <summary>
    /// 1L &lt;&lt; 40 is a long and binds here; 1 &lt;&lt; 40 is an int shift whose count is masked
    /// to 40 &amp; 31 = 8, giving 256, which binds to int.
    /// </summary>
    public ValidatorAttribute(Type type, long arg1)
      : base(type, arg1)
    {
    }

    /// <summary>
    /// 2f / 3 is a float expression and lands here.
    /// </summary>
    public ValidatorAttribute(Type type, float arg1)
      : base(type, arg1)
    {
    }

    /// <summary>
    /// Unsuffixed real literals such as 0.1, and mixed expressions such as 1 / 2.0, are double.
    /// </summary>
    public ValidatorAttribute(Type type, double arg1)
      : base(type, arg1)
    {
    }

    public ValidatorAttribute(Type type, bool arg1)
      : base(type, arg1)
    {
    }

    /// <summary>
    /// Concatenated constants such as "a" + "b" are still constant strings and bind here rather
    /// than to Object.
    /// </summary>
    public ValidatorAttribute(Type type, String arg1)
      : base(type, arg1)
    {
    }

    /// <summary>
    /// Used only when neither value has a typed match, e.g. two enum members; an enum member with
    /// "x" picks (Object, String) instead.
    /// </summary>
    public ValidatorAttribute(Type type, Object arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    /// <summary>
    /// With an untyped first value, the second slot still keeps its exact type through these ten
    /// overloads, so it is not boxed into Object unless it too lacks a match.
    /// </summary>
    public ValidatorAttribute(Type type, Object arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, Object arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, Object arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, Object arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, Object arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, Object arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, Object arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, Object arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, Object arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    /// <summary>
    /// Each following block fixes the first slot to one type and cycles the second through the ten
    /// types; ((byte)3, 'z') resolves to (byte, char).
    /// </summary>
    public ValidatorAttribute(Type type, byte arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, byte arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, byte arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, byte arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, byte arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, byte arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, byte arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, byte arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, byte arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, byte arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, char arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, short arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, int arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, int arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, int arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, int arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    /// <summary>
    /// (1, 2) binds here: both unsuffixed literals are int, an exact match for both slots.
    /// </summary>
    public ValidatorAttribute(Type type, int arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, int arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, int arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, int arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, int arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, int arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, long arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, float arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, double arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, bool arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    /// <summary>
    /// ("min", 0) resolves to (String, int) in this block, since 0 is an int literal.
    /// </summary>
    public ValidatorAttribute(Type type, String arg1, Object arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, String arg1, byte arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, String arg1, char arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, String arg1, short arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, String arg1, int arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, String arg1, long arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, String arg1, float arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, String arg1, double arg2)
      : base(type, arg1, arg2)
    {
    }

    public ValidatorAttribute(Type type, String arg1, bool arg2)
      : base(type, arg1, arg2)
    {
    }

    /// <summary>
    /// ("a", "b") binds here, and so does ("a", null), because String is a closer target for null
    /// than Object.
    /// </summary>
    public ValidatorAttribute(Type type, String arg1, String arg2)
      : base(type, arg1, arg2)
    {
    }

    /// <summary>
    /// No typed three-value forms exist, so every value is converted to Object, e.g. (1, 2.5, 'c')
    /// boxes an int, a double and a char.
    /// </summary>
    public ValidatorAttribute(Type type, Object arg1, Object arg2, Object arg3)
      : base(type, arg1, arg2, arg3)
    {
    }

    /// <summary>
    /// Four values share this form; a fifth moves the call to the params constructor.
    /// </summary>
    public ValidatorAttribute(Type type, Object arg1, Object arg2, Object arg3, Object arg4)
      : base(type, arg1, arg2, arg3, arg4)
    {
    }
  }
}

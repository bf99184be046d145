/*
 * Declares a property attribute that carries a type together with a few constant values and passes
 * both unchanged to the AssociatedObjectAttribute base constructors; it adds no fields or logic of
 * its own. Its constructors are all overloads: one with just the type, one per single value of ten
 * types (Object, byte, char, short, int, long, float, double, bool, String), one for every ordered
 * pair of those ten, Object-only forms for three and four values, and a params array for any
 * count. The compiler picks the overload at the usage site from the static types of the written
 * constants, so casts and literal suffixes decide which base constructor receives the values.
 */
using System;
using System.Security;
using DataObjects.NET;
using DataObjects.NET.Core;
using DataObjects.NET.Helpers;

namespace DataObjects.NET.Attributes
{
    /// <summary>
    /// Valid on properties only. AllowMultiple = false makes a second instance on the same property
    /// a compile error, so each property carries at most one. Inherited = true marks it as
    /// inheritable, so an inheritance-aware lookup on a derived class's override of the attributed
    /// property can still return it.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property,
                    AllowMultiple = false,
                    Inherited = true)]
    public class TypeModifierAttribute : AssociatedObjectAttribute
    {
        /// <summary>
        /// Chosen when no fixed overload fits, mainly for five or more values: (typeof(X), 1, 2, 3,
        /// 4, 5) arrives as a five-element object array with each int boxed. For one to four
        /// values, a fixed overload in normal form wins over this expanded form when conversions
        /// tie. An explicitly written object[] also binds here, because its identity match beats
        /// the conversion to Object.
        /// </summary>
        public TypeModifierAttribute(Type type, params object[] constructorArguments)
            : base(type, constructorArguments)
        {
        }
        /// <summary>
        /// Used when the attribute is written with the type alone; the base receives no extra
        /// values.
        /// </summary>
        public TypeModifierAttribute(Type type)
            : base(type)
        {
        }
        /// <summary>
        /// Takes a single value whose static type has no typed overload, such as an enum member or
        /// a typeof expression. Both convert to Object, and the params form, which could also take
        /// them, loses the tie to this normal-form overload.
        /// </summary>
        public TypeModifierAttribute(Type type, Object arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// Only reached for a value typed byte, such as (byte)7. A plain 7 is an int literal, and
        /// the identity match to int beats the constant conversion to byte, so it goes to the int
        /// overload.
        /// </summary>
        public TypeModifierAttribute(Type type, byte arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// A char literal like 'a' lands here rather than at int, because char to char is an
        /// identity conversion and better than widening to int, so the value is not passed as 97.
        /// </summary>
        public TypeModifierAttribute(Type type, char arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// Requires a cast such as (short)300; the same literal without the cast binds to the int
        /// overload.
        /// </summary>
        public TypeModifierAttribute(Type type, short arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// Default target for unsuffixed integer literals within int range, e.g. 42, and for char
        /// arithmetic such as 'a' + 1, whose result type is int.
        /// </summary>
        public TypeModifierAttribute(Type type, int arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// An L suffix, e.g. 5L, selects this one. A literal too large for int such as 3000000000
        /// is typed uint, which has no overload here; uint converts implicitly to long, float,
        /// double and Object, and long is the best of those, so it lands here too.
        /// </summary>
        public TypeModifierAttribute(Type type, long arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// Needs the f suffix, e.g. 1.5f; without it the literal is a double.
        /// </summary>
        public TypeModifierAttribute(Type type, float arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// Unsuffixed real literals such as 2.5 are double and land here.
        /// </summary>
        public TypeModifierAttribute(Type type, double arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// Takes true, false or a constant comparison such as 1 &lt; 2.
        /// </summary>
        public TypeModifierAttribute(Type type, bool arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// A string literal binds here rather than to Object because String converts to Object and
        /// not the reverse, making String the better target.
        /// </summary>
        public TypeModifierAttribute(Type type, String arg1)
            : base(type, arg1)
        {
        }
        /// <summary>
        /// Taken only when neither value has a typed match, e.g. two enum members. One enum member
        /// plus the literal 3 picks (Object, int) below instead, since int is the closer target for
        /// 3 while the first slot converts to Object either way.
        /// </summary>
        public TypeModifierAttribute(Type type, Object arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// With Object in the first slot, the second slot still runs through all ten types, so an
        /// untyped first value does not force the second to be boxed: (typeof(Y), "name") resolves
        /// to (Object, String).
        /// </summary>
        public TypeModifierAttribute(Type type, Object arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, Object arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, Object arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, Object arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, Object arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, Object arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, Object arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, Object arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, Object arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// From here down, each block fixes the first slot to one type and runs the second through
        /// the same ten types in the same order; ((byte)1, 2) resolves to (byte, int).
        /// </summary>
        public TypeModifierAttribute(Type type, byte arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, byte arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, byte arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, byte arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, byte arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, byte arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, byte arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, byte arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, byte arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, byte arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, char arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, char arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// ('x', 'y') binds here as two chars; ('x', 1) goes to (char, int) instead.
        /// </summary>
        public TypeModifierAttribute(Type type, char arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, char arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, char arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, char arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, char arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, char arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, char arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, char arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, short arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, int arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, int arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, int arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, int arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, int arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, int arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, int arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// (1, 2.5) binds here: 1 is int and 2.5 is double, both identity matches.
        /// </summary>
        public TypeModifierAttribute(Type type, int arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, int arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, int arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, long arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, long arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, long arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, long arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, long arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// (1L, 2L) binds here; (1L, 2) goes to (long, int), since the unsuffixed 2 is an int.
        /// </summary>
        public TypeModifierAttribute(Type type, long arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, long arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, long arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, long arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, long arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, float arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, float arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, float arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, float arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, float arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, float arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// (0.5f, 0.25f) binds here; dropping either suffix moves that slot to double.
        /// </summary>
        public TypeModifierAttribute(Type type, float arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, float arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, float arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, float arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, double arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, bool arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, bool arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, bool arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, bool arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, bool arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, bool arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, bool arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, bool arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// Takes two boolean constants, e.g. (true, false).
        /// </summary>
        public TypeModifierAttribute(Type type, bool arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, bool arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// ("a", 1) resolves to (String, int) further down; this form is for a second value with no
        /// typed match.
        /// </summary>
        public TypeModifierAttribute(Type type, String arg1, Object arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, String arg1, byte arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, String arg1, char arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, String arg1, short arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, String arg1, int arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, String arg1, long arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, String arg1, float arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, String arg1, double arg2)
            : base(type, arg1, arg2)
        {
        }
        public TypeModifierAttribute(Type type, String arg1, bool arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// ("a", null) also binds here, since null converts to both String and Object and String is
        /// the more specific target.
        /// </summary>
        public TypeModifierAttribute(Type type, String arg1, String arg2)
            : base(type, arg1, arg2)
        {
        }
        /// <summary>
        /// There are no typed three-value forms, so (1, "a", true) binds here with the int and bool
        /// boxed.
        /// </summary>
        public TypeModifierAttribute(Type type, Object arg1, Object arg2, Object arg3)
            : base(type, arg1, arg2, arg3)
        {
        }
        /// <summary>
        /// Four values all go through Object; a fifth value moves the call to the params
        /// constructor.
        /// </summary>
        public TypeModifierAttribute(Type type, Object arg1, Object arg2, Object arg3, Object arg4)
            : base(type, arg1, arg2, arg3, arg4)
        {
        }
    }
}

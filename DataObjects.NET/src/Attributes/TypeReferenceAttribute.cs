/*
 * Attribute holding one Type, given by constructor or the Type property, for classes, methods or
 * properties; several may sit on one target, and derived classes do not inherit them.
 */
using System;

namespace DataObjects.NET.Attributes
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property,
                    AllowMultiple = true,
                    Inherited = false)]
    public class TypeReferenceAttribute : DataObjectAttribute
    {
        private Type type;

        public Type Type {
            get { return type; }
            set {
                type = value;
            }
        }

        public TypeReferenceAttribute(Type type)
        {
            this.type = type;
        }
    }
}

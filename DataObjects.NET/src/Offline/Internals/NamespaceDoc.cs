/*
 * Declares an empty internal class with no members in this namespace.
 */
namespace DataObjects.NET.Offline.Internals
{
    internal class NamespaceDoc {}
}

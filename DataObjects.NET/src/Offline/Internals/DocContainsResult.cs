/*
 * A serializable result pairing a boolean answer with an optional exception. Both are assigned
 * through internal setters, are read publicly, and default to false and null.
 */
using System;

namespace DataObjects.NET.Offline.Internals
{
    [Serializable]
    public sealed class DocContainsResult
    {
        bool contains;
        Exception error;
        public bool Contains { get { return contains; } }
        internal void SetContains(bool contains)
        {
            this.contains = contains;
        }

        public Exception Error { get { return error; } }
        internal void SetError(Exception error)
        {
            this.error = error;
        }
    }
}

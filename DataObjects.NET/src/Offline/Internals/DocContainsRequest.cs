/*
 * A serializable data holder carrying an owner key, a field name, a culture name and a target key.
 * All four are set once by the internal constructor and exposed read-only.
 */
using System;

namespace DataObjects.NET.Offline.Internals
{
    [Serializable]
    public sealed class DocContainsRequest
    {
        private Key ownerKey;
        private string docFieldName;
        private string cultureName;
        private Key key;

        public Key OwnerKey { get { return ownerKey; } }
        /// <summary>
        /// Returns the docFieldName value under this property name.
        /// </summary>
        public string ColectionFieldName { get { return docFieldName; } }
        public string CultureName { get { return cultureName; } }
        public Key Key { get { return key; } }

        internal DocContainsRequest(Key ownerKey, string docFieldName, string cultureName, Key key)
        {
            this.ownerKey = ownerKey;
            this.docFieldName = docFieldName;
            this.cultureName = cultureName;
            this.key = key;
        }
    }
}

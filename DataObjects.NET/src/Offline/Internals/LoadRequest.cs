/*
 * A serializable snapshot of a LoadRequestDescriptor. It builds one DataObjectLoadInfo per key,
 * holding the key, the version of any copy already in the set, and the descriptor's value for that
 * key. It also copies the descriptor's fill descriptor and load options.
 */
using System;
using DataObjects.NET.Tools;

namespace DataObjects.NET.Offline.Internals
{
    [Serializable]
    public sealed class LoadRequest
    {
        private FillDescriptor fillDescriptor;
        private DataObjectLoadInfo[] dataObjectLoadInfo;
        private DataObjectLoadInfo[] dataObjectVersionInfo;
        private LoadOptions loadOptions;

        internal FillDescriptor FillDescriptor { get { return fillDescriptor; } }
        internal LoadOptions LoadOptions { get { return loadOptions; } }
        internal DataObjectLoadInfo[] DataObjectVersionInfo {
            // Falls back to the load info array when no separate version info was assigned.
            get { return (dataObjectVersionInfo == null) ? dataObjectLoadInfo : dataObjectVersionInfo; }
            set { dataObjectVersionInfo = value; }
        }

        internal DataObjectLoadInfo[] DataObjectLoadInfo { get { return dataObjectLoadInfo; } }

        private void PopulateWith(LoadRequestDescriptor requestDescriptor)
        {
            // Sized from the descriptor's Count and filled in enumeration order.
            dataObjectLoadInfo = new DataObjectLoadInfo[requestDescriptor.Count];

            int index = 0;
            int versionID;
            string versionCode;
            DataObject dataObject;

            foreach (DataObjects.NET.Key key in requestDescriptor) {
                versionID = 0;
                versionCode = null;
                dataObject = requestDescriptor.ObjectSet[key];
                // Version data is sent only when the set already holds the object and options are
                // not None; otherwise it is 0 and null.
                if ((dataObject != null) && (requestDescriptor.LoadOptions != LoadOptions.None)) {
                    versionID = dataObject.VersionID;
                    versionCode = dataObject.VersionCode;
                }
                dataObjectLoadInfo[index++] = new DataObjectLoadInfo(key, versionID, versionCode, requestDescriptor[key]);
            }

            this.fillDescriptor = requestDescriptor.FillDescriptor;
            this.loadOptions = requestDescriptor.LoadOptions;
        }

        internal LoadRequest(LoadRequestDescriptor requestDescriptor)
        {
            if (requestDescriptor == null) throw new ArgumentNullException("requestDescriptor");
            PopulateWith(requestDescriptor);
        }
    }
}

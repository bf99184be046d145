/*
 * Holds a key, a version ID, a version code and a TypeFillDescriptor as a read-only serializable
 * record. Serialization is custom: GetObjectData writes the four values under fixed names and the
 * matching constructor reads them back, so both lists must change together.
 */
using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.Offline.Internals
{
	[Serializable]
	internal class DataObjectLoadInfo : ISerializable
	{
		#region Fields

		private Key m_Key;
		private int m_VersionID;
		private string m_VersionCode;
		private TypeFillDescriptor m_TypeFillDescriptor;

		#endregion

		#region Properties

		public Key Key
		{
			get { return m_Key; }
		}

		public int VersionID
		{
			get { return m_VersionID; }
		}

		public string VersionCode
		{
			get { return m_VersionCode; }
		}

		public TypeFillDescriptor TypeFillDescriptor
		{
			get { return m_TypeFillDescriptor; }
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// The entry names written here must match those read in the serialization constructor, or
		/// deserialization fails to find the values.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Key", m_Key, typeof(Key));
			info.AddValue("VersionID", m_VersionID);
			info.AddValue("VersionCode", m_VersionCode);
			info.AddValue("TypeFillDescriptor", m_TypeFillDescriptor, typeof(TypeFillDescriptor));
		}

		#endregion

		#region Constructors

		public DataObjectLoadInfo(SerializationInfo info, StreamingContext context)
		{
			m_Key = (Key)info.GetValue("Key", typeof(Key));
			m_VersionID = info.GetInt32("VersionID");
			m_VersionCode = info.GetString("VersionCode");
			m_TypeFillDescriptor = (TypeFillDescriptor)info.GetValue("TypeFillDescriptor", typeof(TypeFillDescriptor));
		}

		public DataObjectLoadInfo(Key key, int versionID, string versionCode,
			TypeFillDescriptor typeFillDescriptor)
		{
			m_Key = key;
			m_VersionID = versionID;
			m_VersionCode = versionCode;
			m_TypeFillDescriptor = typeFillDescriptor;
		}
		#endregion
	}
}

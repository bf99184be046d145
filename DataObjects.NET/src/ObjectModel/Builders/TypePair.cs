/*
 * Pairs an online and an offline runtime type so the pair compares by value: two pairs are equal
 * only when both types match, and either type may be null.
 */
using System;
using System.CodeDom;

namespace DataObjects.NET.ObjectModel.Builders
{
	internal class TypePair
	{
		public Type onlineType;
		public Type offlineType;

		public Type OnlineType { get { return onlineType; } }
		public Type OfflineType { get { return offlineType; } }

		public override bool Equals(object obj)
		{
			TypePair p = obj as TypePair;
			return (p != null && onlineType == p.onlineType && offlineType == p.offlineType);
		}
		public override int GetHashCode()
		{
			int hash1 = onlineType == null ? 0 : onlineType.GetHashCode();
			int hash2 = offlineType == null ? 0 : offlineType.GetHashCode();
			// XOR of both hashes, with null counting as 0, so a pair with one null type hashes
			// like the other type alone, and swapped pairs hash alike.
			return hash1 ^ hash2;
		}

		public TypePair(Type onlineType, Type offlineType)
		{
			this.onlineType=onlineType;
			this.offlineType=offlineType;
		}
	}
}

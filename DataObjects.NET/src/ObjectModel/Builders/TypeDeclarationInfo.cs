/*
 * Groups a CodeDOM type declaration with its namespace, the related runtime types and online and
 * abstract flags, as plain public fields.
 */
using System;
using System.CodeDom;

namespace DataObjects.NET.ObjectModel.Builders
{
	internal class TypeDeclarationInfo 
	{
		public CodeTypeDeclaration CodeDeclaration;
		public Type                RootType;
		public CodeNamespace       Namespace;
		public Type                Type;
		public bool                Online;
		public bool                IsAbstract;
	}
}

using System;
using System.Collections;
using System.IO;

using DataObjects.NET.Attributes;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;

namespace DataObjects.NET.ObjectModel
{
	/// <summary>
	/// A persistent type of the object <see cref="Model"/>, built from a <see cref="DataObject"/> descendant.
	/// </summary>
	[Serializable]
	public class Type : DatabaseRelatedNode
	{
		private System.Type sourceType;
		[NonSerialized]
		private Model model;
		private Type baseType;
		private FieldCollection fields;
		private TypeCollection implementedBy = new TypeCollection();
		private bool isInterface;
		private bool isAbstract;
		private bool shareAncestorTable;
		private bool shareDescendantTable;
		private int id;
		private string[] aliases = new string[0];

		/// <summary>
		/// Gets the <see cref="System.Type"/> the type is built from.
		/// </summary>
		public System.Type SourceType
		{
			get { return sourceType; }
		}

		/// <summary>
		/// Gets the <see cref="Model"/> the type belongs to.
		/// </summary>
		public Model Model
		{
			get { return model; }
		}

		/// <summary>
		/// Gets or sets the persistent base type (<see langword="null"/> for <see cref="DataObject"/>).
		/// </summary>
		public Type BaseType
		{
			get { return baseType; }
			set
			{
				if (IsLocked) throw new InstanceIsLockedException("Instance is locked.");
				baseType = value;
			}
		}

		/// <summary>
		/// Gets the aliases of the type (other names it is found by in a <see cref="TypeCollection"/>).
		/// </summary>
		public string[] Aliases
		{
			get { return aliases; }
		}

		/// <summary>
		/// Gets the persistent ancestors, the nearest first.
		/// </summary>
		public Type[] BaseTypes
		{
			get
			{
				ArrayList result = new ArrayList();
				for (Type t = baseType; t != null; t = t.baseType) result.Add(t);
				return (Type[]) result.ToArray(typeof(Type));
			}
		}

		/// <summary>
		/// Gets the types that implement this interface type.
		/// </summary>
		public TypeCollection ImplementedBy
		{
			get { return implementedBy; }
		}

		/// <summary>
		/// Gets the fields of the type, inherited ones first.
		/// </summary>
		public FieldCollection Fields
		{
			get { return fields; }
		}

		/// <summary>
		/// Gets or sets the id of the type (the TypeID of its instances).
		/// </summary>
		public int ID
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the type is an interface.
		/// </summary>
		public bool IsInterface
		{
			get { return isInterface; }
		}

		/// <summary>
		/// Gets a value indicating whether the type has no instances of its own.
		/// </summary>
		public bool IsAbstract
		{
			get { return isAbstract; }
		}

		/// <summary>
		/// Gets a value indicating whether the instances are stored in the ancestor's table.
		/// </summary>
		public bool ShareAncestorTable
		{
			get { return shareAncestorTable; }
		}

		/// <summary>
		/// Gets a value indicating whether the descendants are stored in this type's table.
		/// </summary>
		public bool ShareDescendantTable
		{
			get { return shareDescendantTable; }
		}

		/// <summary>
		/// Gets the type whose table stores the instances of this type.
		/// </summary>
		public Type HostedIn
		{
			get { return shareAncestorTable && baseType != null ? baseType.HostedIn : this; }
		}

		/// <summary>
		/// Gets the <see cref="TypeRelationDescriptor"/> of the type.
		/// </summary>
		public new TypeRelationDescriptor DatabaseRelationDescriptor
		{
			get { return (TypeRelationDescriptor) dbRelationDescriptor; }
		}

		/// <summary>
		/// Gets the table of the type.
		/// </summary>
		public Table RelatedTable
		{
			get { return DatabaseRelationDescriptor.Table; }
		}

		/// <summary>
		/// Tests whether this type descends from (or implements) the specified type.
		/// </summary>
		public bool IsDescendantOf(Type type)
		{
			for (Type t = baseType; t != null; t = t.baseType)
				if (t == type) return true;
			return type.isInterface && type.implementedBy.Contains(this);
		}

		/// <summary>
		/// Tests whether the specified type descends from this type.
		/// </summary>
		public bool IsAncestorOf(Type type)
		{
			return type.IsDescendantOf(this);
		}

		internal override IDatabaseRelationDescriptor CreateDatabaseRelationDescriptorInstance()
		{
			return new TypeRelationDescriptor(this);
		}

		/// <inheritdoc/>
		public override void Lock(bool recursive)
		{
			base.Lock(recursive);
			fields.Lock(recursive);
			implementedBy.Lock(false);
		}

		/// <inheritdoc/>
		public override void DumpMembers(TextWriter output, string indent)
		{
			output.WriteLine(indent + "SourceType: " + sourceType.FullName);
			output.WriteLine(indent + "BaseType:   " + (baseType == null ? "" : baseType.Name));
			foreach (Field f in fields) f.Dump(output, indent);
		}

		/// <summary>
		/// Reads the class attributes of the source type.
		/// </summary>
		internal void BuildAttributes()
		{
			isInterface = sourceType.IsInterface;
			isAbstract = sourceType.IsAbstract || sourceType.IsDefined(typeof(AbstractAttribute), false);
			shareAncestorTable = sourceType.IsDefined(typeof(ShareAncestorTableAttribute), false);
			shareDescendantTable = sourceType.IsDefined(typeof(ShareDescendantTableAttribute), false);
			ArrayList list = new ArrayList();
			foreach (AliasAttribute alias in Attribute.GetCustomAttributes(sourceType, typeof(AliasAttribute), false))
				list.Add(alias.Alias);
			aliases = (string[]) list.ToArray(typeof(string));
		}

		/// <summary>
		/// Creates the type of the model for the specified <see cref="System.Type"/>.
		/// </summary>
		public Type(Model model, System.Type sourceType) : base(sourceType.Name)
		{
			this.model = model;
			this.sourceType = sourceType;
			fields = new FieldCollection(this);
		}
	}
}

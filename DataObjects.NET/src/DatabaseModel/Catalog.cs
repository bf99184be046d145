using System;
using System.Runtime.Serialization;

namespace DataObjects.NET.DatabaseModel
{
	[Serializable]
	public sealed class Catalog: Node
	{
	  private Domain domain;
		internal Generator dataObjectIdGenerator;
    private SchemaCollection schemas;
		private Schema defaultSchema;
    public Domain Domain {
      get {return domain;}
      // The domain can be assigned only while it is null. Any later change throws.
      set {
        if (domain!=null)
          throw new InvalidOperationException("Can't change catalog domain.");
        domain = value;
      }
    }

		internal Generator DataObjectIdGenerator {
			get {
				// A successful lookup is cached. A null result is not, so the next call searches
				// again.
				if (dataObjectIdGenerator!=null)
					return dataObjectIdGenerator;
				dataObjectIdGenerator = 
					defaultSchema.Generators[domain.Configuration.IdentifierPrefix+"IdGenerator"];
				return dataObjectIdGenerator;
			}
		}

	  /// <summary>
	  /// Gets the collection of database <see cref="Schema"/>
	  /// of the current <see cref="Catalog"/>.
	  /// </summary>
	  public SchemaCollection Schemas {
      get {return schemas;}
    }

    /// <summary>
    /// Gets the SysTypes table of the default schema.
    /// </summary>
    public Table SysTypesTable {
      get {return defaultSchema.SysTypesTable;}
    }

    /// <summary>
    /// Gets the tables of the default schema.
    /// </summary>
    public TableCollection Tables {
      get {return defaultSchema.Tables;}
    }

    /// <summary>
    /// Gets quoted name of the <see cref="Catalog"/> object. 
    /// In fact, it's just quoted <see cref="Node.Name"/> property.
    /// </summary>
    public override string QuotedName {
      get {return this.Domain.Utils.QuoteIdentifier(this.Name);}
    }

    public override string FullQuotedName {
      get {return this.Domain.Utils.QuoteIdentifier(this.Name);}
    }

    /// <summary>
    /// Locking cascades to the schemas with the same recursive flag.
    /// </summary>
    public override void Lock(bool recursive)
    {
      base.Lock (recursive);
      Schemas.Lock(recursive);
    }

		/// <summary>
		/// Gets or sets the default schema.
		/// </summary>
		/// <value>The default schema.</value>
		public Schema DefaultSchema {
			get {
				return defaultSchema;
			}
			set {
        if (IsLocked)
          throw new DataObjects.NET.Exceptions.InstanceIsLockedException();
				// Accepts null or a schema already in Schemas. Any other value is silently
				// ignored.
				if (defaultSchema == value)
					return;
				if (value == null || schemas.Contains(value))
					defaultSchema = value;
			}
		}
	  

    /// <summary>
    /// Initializes a new instance of the <see cref="Catalog"/> class.
    /// </summary>
    /// <param name="domain">Domain the catalog belongs to.</param>
    public Catalog(Domain domain)
      :base("")
    {
			this.domain = domain;
      // Set through the Name setter, so OnNameChange runs. The catalog is not locked yet.
      Name = domain.Configuration.InternalConnectionInfo.Database;
      schemas = new SchemaCollection(this);
    }

    
    #region ISerializable

    /// <summary>
    /// Gets the object data for being serialized.
    /// </summary>
    /// <param name="info">THe serialization info.</param>
    /// <param name="context">The streaming context.</param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData (info, context);
      info.AddValue ("Schemas", this.schemas);
			info.AddValue ("DefaultSchema", this.defaultSchema);
    }

    #endregion


    #region Deserialization support

    /// <summary>
    /// The domain is not serialized. QuotedName needs Domain, so it must be assigned after
    /// deserialization.
    /// </summary>
    private Catalog (SerializationInfo info, StreamingContext context)
      : base (info, context)
    {
      schemas = (SchemaCollection) info.GetValue ("Schemas", typeof (SchemaCollection));
      defaultSchema = (Schema) info.GetValue ("DefaultSchema", typeof (Schema));
    }

    #endregion


    #region IDebugDump Members

    /// <summary>
    /// Dumps the members only.
    /// </summary>
    /// <param name="output">The dump output.</param>
    /// <param name="indent">The current indentation.</param>
    public override void DumpMembers(System.IO.TextWriter output, string indent)
    {
      // An unset DefaultSchema is written as an empty name.
      output.WriteLine(indent + "DefaultSchema: {0}", defaultSchema == null ? null : defaultSchema.Name);
      output.WriteLine(indent + "Schemas:");
      Schemas.Dump(output, indent + " " );
    }

    #endregion
  }
}

using System;
using System.IO;
using DataObjects.NET.DatabaseModel;

namespace DataObjects.NET.ObjectModel
{
    /// <summary>
    /// The base class to define relation descriptor for any external <see cref="Field"/> type.
    /// </summary>
    [Serializable]
    public abstract class ExternalFieldRelationDescriptor : FieldRelationDescriptor
    {
        private FieldTableCollection tables;
        private FieldViewCollection views;

        /// <summary>
        /// Gets the collection of tables relating to the field.
        /// </summary>
        public FieldTableCollection Tables { get { return tables; } }

        /// <summary>
        /// Gets the collecion of database views relating to the field.
        /// </summary>
        public FieldViewCollection Views { get { return views; } }

        /// <inheritdoc/>
        /// <param name="recursive"><inheritdoc/></param>
        public override void Lock(bool recursive)
        {
            // The descriptor is marked locked before its tables and views, and the same recursive
            // flag is passed on to both collections.
            base.Lock(recursive);
            this.tables.Lock(recursive);
            this.Views.Lock(recursive);
        }

        /// <inheritdoc/>
        /// <param name="output"><inheritdoc/></param>
        /// <param name="indent"><inheritdoc/></param>
        public override void Dump(TextWriter output, string indent)
        {
            // Each heading is followed by its collection, dumped one space deeper.
            output.WriteLine(indent + "Related Tables:");
            this.Tables.Dump(output, indent + " ");
            output.WriteLine(indent + "Related Views:");
            this.Views.Dump(output, indent + " ");
        }

        internal override void CopyRelatedObjects(FieldRelationDescriptor relationDescriptor)
        {
            ExternalFieldRelationDescriptor extFieldRelDescriptor = relationDescriptor as ExternalFieldRelationDescriptor;
            // The "as" cast yields null both for a null argument and for a descriptor of another
            // type, so one check covers both cases.
            if (extFieldRelDescriptor == null)
                throw new ArgumentException("The descriptor specified is null or not ExternalFieldRelationDescriptor descendant.", "relationDescroptor");
            // The source's collection instances are taken over by reference, so both descriptors
            // then share the same tables and views objects.
            this.tables = extFieldRelDescriptor.tables;
            this.views = extFieldRelDescriptor.views;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalFieldRelationDescriptor"/> class.
        /// </summary>
        /// <param name="field">The related field.</param>
        public ExternalFieldRelationDescriptor(ExternalField field)
            : base(field)
        {
            // Both collections are bound to the same field that is passed to the base constructor.
            tables = new FieldTableCollection(field);
            views = new FieldViewCollection(field);
        }
    }
}

#region

using System;
using System.Collections;
using System.IO;
using DataObjects.NET.Database;
using DataObjects.NET.DatabaseModel;
using DataObjects.NET.Exceptions;

#endregion

namespace DataObjects.NET.ObjectModel
{
  /// <summary>
  ///   Set of standard view columns - primary (<c>ID</c>) and optional
  ///   (<c>$TypeId</c>) columns corresponding to <see cref="ReferenceField" />.
  /// </summary>
  /// <remarks>
  ///   Generally, instances of <see cref="ReferenceFieldViewColumnSet" />
  ///   should not be used for field
  ///   structure customization. Use convenient methods and properties
  ///   of <see cref="ReferenceField" /> instead.
  /// </remarks>
  [Serializable]
  public class ReferenceFieldViewColumnSet : FieldViewColumnSet
  {
    #region Properties: RelatedField, RelationDescriptor, IdColumn, TypeIdColumn

    private ViewColumn[] columns;
    
    /// <summary>
    ///   Gets or sets <see cref="ReferenceFieldRelationDescriptor" />
    ///   to which this column set belongs.
    /// </summary>
    public new ReferenceFieldRelationDescriptor RelationDescriptor
    {
      get { return (ReferenceFieldRelationDescriptor) ((ColumnSetBase) this).RelationDescriptor; }
      set { ((ColumnSetBase) this).RelationDescriptor = value; }
    }
		
    /// <summary>
    /// Gets <see cref="ReferenceField"/> to which this column set
    /// corresponds.
    /// </summary>
    public new ReferenceField RelatedField
    {
      get { return (ReferenceField) base.RelatedField; }
    }

    /// <summary>
    ///   Gets or sets primary column that deals with references to domain objects.
    /// </summary>
    public ViewColumn IdColumn
    {
      get { return columns[0]; }

      set
      {
        if (IsLocked)
          throw new InstanceIsLockedException();

        var existingColumn = columns[0];
        if (existingColumn != null)
          existingColumn.RelatedColumnSet = null;
        columns[0] = value;
        if (value != null)
          value.RelatedColumnSet = this;
      }
    }

    /// <summary>
    ///   Gets or sets optional column that specifies actual subtype of referenced
    ///   domain object.
    /// </summary>
    public ViewColumn TypeIdColumn
    {
      get { return columns[1]; }
      set
      {
        if (IsLocked)
          throw new InstanceIsLockedException();

        ViewColumn existingColumn = columns[1];
        if (existingColumn != null)
          existingColumn.RelatedColumnSet = null;
        columns[1] = value;
        if (value != null)
          value.RelatedColumnSet = this;
      }
    }

    #endregion

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        var another = obj as ReferenceFieldViewColumnSet;
        if (another != null) {
            var idColumn = IdColumn;
            var anotherIdColumn = another.IdColumn;
            var idName = idColumn == null ? null : idColumn.Name;
            var anotherIdName = anotherIdColumn == null ? null : anotherIdColumn.Name;
            if (idName != null || anotherIdName != null)
                return string.Equals(idName, anotherIdName);
            return base.Equals(obj);
        }

        return false;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        var column = IdColumn;
        var name = column == null ? null : column.Name;
        if (name != null)
            return name.GetHashCode();
        return base.GetHashCode();
    }

    #region Collection methods and infrastructure

    /// <inheritdoc/>
    public override void Remove(IColumn column)
    {
      if (columns[0] == column)
        columns[0] = null;
      if (columns[1] == column)
        columns[1] = null;
    }

    /// <inheritdoc/>
    public override bool Contains(IColumn column)
    {
      return columns[0] == column || columns[1] == column;
    }

    internal void GenerateColumnNames(NamingManager namingManager)
    {
      ViewColumn idColumn = IdColumn;
      ViewColumn typeIdColumn = TypeIdColumn;
      if (idColumn!=null)
        idColumn.Name = namingManager.GetViewColumnName(idColumn);
      if (typeIdColumn!=null)
        typeIdColumn.Name = namingManager.GetViewColumnName(typeIdColumn, NamingManager.TypeIdSuffix);
    }

    /// <inheritdoc/>
    public override void CopyTo(Array array, int index)
    {
      foreach (ViewColumn column in this)
        array.SetValue(column, index++);
    }

    /// <inheritdoc/>
    public override int Count
    {
      get { 
          return (columns[0] == null ? 0 : 1) + 
                 (columns[1] == null ? 0 : 1); 
      }
    }

    /// <inheritdoc/>
    public override object SyncRoot
    {
      get { return columns.SyncRoot; }
    }

    /// <inheritdoc/>
    public override bool IsSynchronized
    {
      get { return columns.IsSynchronized; }
    }

    /// <inheritdoc/>
    public override IEnumerator GetEnumerator()
    {
      return new SkipNullEnumerator(columns.GetEnumerator());
    }

    #endregion

    #region Serialization

    /// <inheritdoc/>
    public override void Dump(TextWriter output, string indent)
    {
      output.WriteLine( indent + "Reference view columns:");
      if(IdColumn!=null)
        IdColumn.Dump(output, indent);
      if(TypeIdColumn!=null)
        TypeIdColumn.Dump(output, indent);
    }
    #endregion

    #region Constructors, initializers, deserialization based on ISerializable

    /// <summary>
    ///   Initializes a new instance of
    ///   <see cref="ReferenceFieldViewColumnSet"/>
    ///   based on specified state vector.
    /// </summary>
    public ReferenceFieldViewColumnSet(Culture culture)
      : base(culture)
    {
      columns = new ViewColumn[2];
    }

    /// <summary>
    ///   Initializes a new instance of 
    ///   <see cref="ReferenceFieldViewColumnSet"/>
    ///   based on specified state vector.
    /// </summary>
    /// <param name="idColumn"><see cref="IdColumn"/> =&gt; <c>idColumn</c>.</param>
    /// <param name="typeIdColumn"><see cref="TypeIdColumn"/> =&gt; <c>typeIdColumn</c>.</param>
    public ReferenceFieldViewColumnSet(ViewColumn idColumn, ViewColumn typeIdColumn)
      : this(idColumn, typeIdColumn, null)
    {
    }

    /// <summary>
    ///   Initializes a new instance of
    ///   <see cref="ReferenceFieldViewColumnSet"/>
    ///   based on specified state vector.
    /// </summary>
    /// <param name="idColumn"><see cref="IdColumn"/> =&gt; <c>idColumn</c>.</param>
    /// <param name="typeIdColumn"><see cref="TypeIdColumn"/> =&gt; <c>typeIdColumn</c>.</param>
    /// <param name="culture"><see cref="ColumnSetBase.Culture"/> =&gt; <c>culture</c>.</param>
    public ReferenceFieldViewColumnSet(ViewColumn idColumn, ViewColumn typeIdColumn, Culture culture)
      : base(culture)
    {
      columns = new ViewColumn[2] { idColumn, typeIdColumn };
      if (idColumn != null)
        idColumn.RelatedColumnSet = this;
      if (typeIdColumn != null)
        typeIdColumn.RelatedColumnSet = this;
    }
    #endregion
  }
}

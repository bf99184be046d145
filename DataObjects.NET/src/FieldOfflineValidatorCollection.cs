using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.IO;
using DataObjects.NET.Core;
using DataObjects.NET.ObjectModel;
using DataObjects.NET.Exceptions;
using DataObjects.NET.Offline;

namespace DataObjects.NET
{
  /// <summary>
  /// Collection of <see cref="Offline.IPropertyValueValidator"/>
  /// for the specific <see cref="Field"/>.
  /// </summary>
  [Serializable]
	public sealed class FieldOfflineValidatorCollection : MarshalByRefLockableCollectionBase
  {
    private Field field;

    /// <summary>
    /// Gets the field for what this instance is built for.
    /// </summary>
    public Field Field
    {
      [System.Diagnostics.DebuggerNonUserCode]
      get {return field;}
    }

    /// <summary>
    /// Gets or sets the <see cref="Offline.IPropertyValueValidator"/> at the specified index.
    /// </summary>
    public Offline.IPropertyValueValidator this[int index]
    {
      [System.Diagnostics.DebuggerNonUserCode]
      get {return (Offline.IPropertyValueValidator) InnerList[index];}
      // The setter goes through List rather than InnerList, so a replaced entry is checked by
      // OnValidate like an added one; the getter reads InnerList directly.
      [System.Diagnostics.DebuggerNonUserCode]
      set {List[index] = value;}
    }

    /// <summary>
    /// Validates the specified value by all <see cref="Offline.IPropertyValueValidator"/> in this collection.
    /// </summary>
    public void Validate(Offline.DataObject dataObject, String propertyName, Culture culture, Object value)
    {
      int count = Count;
      // An empty collection accepts any value, so nothing is thrown.
      if (count == 0)
        return;
      // The count is read once before the loop, and the first validator that throws stops the run,
      // so later validators never see a value that an earlier one rejected.
      for (int validatorIndex=0; validatorIndex<count; validatorIndex++)
      {
        try
        {
          this[validatorIndex].Validate(dataObject, propertyName, culture, value);
        }
        catch (Exception ex)
        {
          // Any exception from a validator is wrapped with the object, property, culture and
          // failing validator, and the original is kept as the inner exception.
          throw new OfflinePropertyValidationException(
            dataObject, propertyName, culture,
            this[validatorIndex], 
            "Validation error: " + ex.Message, ex);
        }
      }
    }

    // Simple methods forwarding to declared above. 

    /// <summary>
    /// Adds the specified <see cref="Offline.IPropertyValueValidator"/> to this collection.
    /// </summary>
    /// <param name="validator">The <see cref="Offline.IPropertyValueValidator"/> to add.</param>
    public int Add(Offline.IPropertyValueValidator validator) 
    {
      // Goes through List, so OnValidate and OnInsert run; the returned value is the index of the
      // new entry.
      return List.Add(validator);
    }

    /// <summary>
    /// Determines whether this collection contains the specified <see cref="Offline.IPropertyValueValidator"/>.
    /// </summary>
    /// <param name="validator">The <see cref="Offline.IPropertyValueValidator"/> to check.</param>
    public bool Contains(Offline.IPropertyValueValidator validator) 
    {
      return List.Contains(validator);
    }

    /// <summary>
    /// Copies the <see cref="Offline.IPropertyValueValidator"/> array to the collection at the specified index.
    /// </summary>
    public void CopyTo(Offline.IPropertyValueValidator[] validators, int offset) 
    {
      List.CopyTo(validators, offset);
    }

    /// <summary>
    /// Returns the index of the specified <see cref="Offline.IPropertyValueValidator"/>.
    /// </summary>
    /// <param name="validator">The <see cref="Offline.IPropertyValueValidator"/> to search.</param>
    public int IndexOf(Offline.IPropertyValueValidator validator) 
    {
      return List.IndexOf(validator);
    }
    /// <summary>
    /// Inserts the specified <see cref="Offline.IPropertyValueValidator"/>.
    /// </summary>
    /// <param name="offset">The zero-based index at which value should be inserted.</param>
    /// <param name="validator">The <see cref="Offline.IPropertyValueValidator"/> to insert.</param>
    public void Insert(int offset, Offline.IPropertyValueValidator validator) 
    {
      // Like Add, this runs OnValidate before the entry is stored.
      List.Insert(offset, validator);
    }

    /// <summary>
    /// Removes the specified <see cref="Offline.IPropertyValueValidator"/>.
    /// </summary>
    /// <param name="validator">The <see cref="Offline.IPropertyValueValidator"/> to remove.</param>
    public void Remove(Offline.IPropertyValueValidator validator) 
    {
      List.Remove(validator);
    }

    // Overrides required by base class

    /// <summary>
    /// Is called as the part of validation 
    /// when inserting or modifying <paramref name="value"/> of
    /// the <see cref="IList"/>.
    /// </summary>
    /// <param name="value">The value to validate.</param>
    protected override void OnValidate(Object value)
    {
      // The base check runs first; the type check below then turns any non-validator into an
      // ArgumentException before the field is consulted.
      base.OnValidate(value);
      Offline.IPropertyValueValidator validator = value as Offline.IPropertyValueValidator;
      if (validator==null)
        throw new ArgumentException("The specified value is not an Offline.IPropertyValueValidator instance.");
      // Lets the owning field refuse a validator that does not apply to it, before the entry
      // reaches the list.
      field.CheckOfflineValidatorApplicability(validator);
    }

    /// <summary>
    /// Performs additional custom processes after
    /// inserting a new element into the <see cref="List"/> instance.
    /// </summary>
    /// <param name="index">The zero-based index at which to insert value.</param>
    /// <param name="value">The new value of the element at index.</param>
    protected override void OnInsert(int index, Object value)
    {
      base.OnInsert(index, value);
      if (value is Offline.IPropertyValueValidator)
        (value as Offline.IPropertyValueValidator).AttachToField(field);
    }

    /// <summary>
    /// Initializes a new instance of 
    /// the <see cref="FieldOfflineValidatorCollection"/> class 
    /// with the specified field. 
    /// </summary>
    /// <param name="field">The field.</param>
    public FieldOfflineValidatorCollection(Field field) : base()
    {
      // The field is not checked for null here, but OnValidate dereferences it on every add,
      // insert or set.
      this.field = field;
    }

    /// <summary>
    /// Sets <see cref="SerializationInfo"/> with information about this collection.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> to populate with data
    /// </param>
    /// <param name="context">The destination for this serialization.</param>
    [DebuggerHidden]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      // The key "Field" must match the one read in the serialization constructor.
      info.AddValue("Field", field, typeof(Field));
    }

    /// <summary>
    /// Initializes a new instance of 
    /// the <see cref="FieldOfflineValidatorCollection"/> class with serialized data.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> that contains the information required to serialize the new collection.
    /// </param>
    /// <param name="context">The source (see <see cref="StreamingContext"></see>) for this serialization.</param>
    [DebuggerHidden]
    private FieldOfflineValidatorCollection(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // Called by the serialization infrastructure; restores the field stored under "Field".
      field = (Field) info.GetValue("Field", typeof(Field));
    }

    /// <summary>
    /// Writes the state of the <b>item</b> to specified <b>output</b>.
    /// </summary>
    /// <param name="item">The item to dump.</param>
    /// <param name="indent">Indenting string.</param>
    /// <param name="output">Output to write data to.</param>
    public override void DumpItem(Object item, TextWriter output, String indent)
    {
      // Items are validators because OnValidate rejects anything else.
      Offline.IPropertyValueValidator validator = (Offline.IPropertyValueValidator)item;
      output.WriteLine(indent + "{0}", validator.ToString());
    }
  }
}

using System;
using System.Collections;
using System.Runtime.Serialization;

using DataObjects.NET.Exceptions;
using DataObjects.NET.ObjectModel;
using DataObjects.NET.Attributes;

namespace DataObjects.NET.DatabaseModel
{
	/// <summary>
	/// Collection of access validators for the <see cref="Field"/>.
	/// </summary>
	[Serializable]
	public sealed class FieldAccessValidatorCollection: MarshalByRefLockableCollectionBase
	{
		/// <summary>
		/// Owning field. Every added validator is checked against it and attached to it.
		/// </summary>
		private Field field;
		/// <summary>
		/// Gets the <see cref="ObjectModel.Field"/> instance this collection belongs to.
		/// </summary>
		public Field Field
		{
			get { return field; }
		}

		/// <summary>
		/// Gets or sets <see cref="IPropertyAccessValidator"/> at the specified index in the collection.
		/// </summary>
		/// <value>
		/// <see cref="IPropertyAccessValidator"/> at the specified <paramref name="index"/> 
		/// in the collection.
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException">
		///		Parameter <paramref name="index"/> is less than zero, or greater than
		///		or equal to the number of items in the collection.
		/// </exception>
		public IPropertyAccessValidator this[int index]
		{
			get { return (IPropertyAccessValidator) InnerList[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Validates access to the specified <see cref="Field"/> by evaluating
		/// all contained <see cref="IPropertyAccessValidator">access validators</see>.
		/// </summary>
		/// <param name="dataObject"></param>
		/// <param name="accessType"></param>
		/// <param name="accessCheckPoint"></param>
		/// <param name="propertyName"></param>
		/// <exception cref="AccessValidationException"/>
		public void  Validate(DataObject dataObject, AccessType accessType, AccessCheckPoint accessCheckPoint, string propertyName)
		{
			// A validator runs only when both its AccessType and AccessCheckPoints masks intersect
			// the requested ones; null entries are skipped. Validators run in list order, and the
			// first failure stops the rest.
			int count = Count;
			if (count == 0) return;
			for (int i=0; i<count; i++)
			{
				IPropertyAccessValidator validator = this[i];
				if (validator != null && (validator.AccessType & accessType) != 0 &&
					(validator.AccessCheckPoints & accessCheckPoint) != 0)
					try
					{
						validator.Validate(dataObject, accessType, propertyName);
					}
					catch (Exception ex)
					{
						// Any exception is wrapped together with the validator and property name,
						// and the original is kept as the inner exception.
						throw new AccessValidationException(dataObject, this[i], propertyName, "Access validation error: " + ex.Message, ex);
					}
			}
		}


		/// <summary>
		/// Adds a <see cref="IPropertyAccessValidator"/> to the end of the <see cref="FieldAccessValidatorCollection"/>.
		/// </summary>
		/// <param name="accessValidator">The <see cref="IPropertyAccessValidator"/> to be added to the end 
		/// of the <see cref="FieldAccessValidatorCollection"/>.</param>
		/// <returns>The index at which the <paramref name="accessValidator"/> has been added.</returns>
		public int Add(IPropertyAccessValidator accessValidator)
		{
			return List.Add(accessValidator);
		}
		/// <summary>
		/// Determines whether the <see cref="FieldAccessValidatorCollection"/> contains a specific value.
		/// </summary>
		/// <param name="accessValidator">The <see cref="IPropertyAccessValidator"/> to locate in the 
		/// <see cref="FieldAccessValidatorCollection"/>.</param>
		/// <seealso cref="FieldAccessValidatorCollection.IndexOf"/>
		public bool Contains(IPropertyAccessValidator accessValidator)
		{
			return List.Contains(accessValidator);
		}
		/// <summary>
		/// Copies the collection to a <see langword="IPropertyAccessValidator"/> array, starting at a particular
		/// <see langword="Array"/> index. 
		/// </summary>
		/// <param name="accessValidators">
		///		One-dimensional <see cref="IPropertyAccessValidator"/> array to copy into.
		/// </param>
		/// <param name="offset">Array index at which to start copying. </param>
		/// <seealso cref="FieldAccessValidatorCollection.Add"/>
		public void CopyTo(IPropertyAccessValidator[] accessValidators, int offset)
		{
			List.CopyTo(accessValidators, offset);
		}
		/// <summary>
		/// Searches for the specified <see cref="IPropertyAccessValidator"/> and 
		/// returns the its index.
		/// </summary>
		/// <param name="accessValidator">The <see cref="IPropertyAccessValidator"/> to locate in the 
		/// <see cref="FieldAccessValidatorCollection"/>.</param>
		/// <seealso cref="FieldAccessValidatorCollection.Contains"/>
		public int IndexOf(IPropertyAccessValidator accessValidator)
		{
			return List.IndexOf(accessValidator);
		}
		/// <summary>
		/// Inserts a accessValidator into the collection at the specified index. 
		/// </summary>
		/// <param name="offset">The zero-based index at which accessValidator should be inserted.</param>
		/// <param name="accessValidator">
		///		The <see cref="IPropertyAccessValidator"/> to insert into the collection.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="offset"/> is less than zero or greater 
		/// than <see cref="MarshalByRefLockableCollectionBase.Count"/>.</exception>
		public void Insert(int offset, IPropertyAccessValidator accessValidator)
		{
			List.Insert(offset, accessValidator);
		}
		/// <summary>
		/// Removes the specified <see cref="IPropertyAccessValidator"/> from the
		/// <see cref="FieldAccessValidatorCollection"/>.
		/// </summary>
		/// <param name="accessValidator"> The <see cref="IPropertyAccessValidator"/> to remove from the
		/// <see cref="FieldAccessValidatorCollection"/>.</param>
		/// <seealso cref="FieldAccessValidatorCollection.Contains"/>
		/// <seealso cref="FieldAccessValidatorCollection.RemoveAt"/>
		public void Remove(IPropertyAccessValidator accessValidator)
		{
			List.Remove(accessValidator);
		}

		/// <exclude/>
		protected override void OnValidate(object value)
		{
			// Non-validators are rejected first; the field's applicability check then decides
			// whether this validator may belong to it.
			base.OnValidate(value);
			IPropertyAccessValidator validator = value as IPropertyAccessValidator;
			if (validator == null)
				throw new ArgumentException("The specified value is not an IPropertyAccessValidator instance.");
			field.CheckAccessValidatorApplicability(validator);
		}
		/// <exclude/>
		protected override void OnInsert(int index, object value)
		{
			// The validator is attached to the owning field only after base.OnInsert returns.
			base.OnInsert(index, value);
			(value as IPropertyAccessValidator).AttachToField(field);
		}

		internal FieldAccessValidatorCollection CloneForDescendantField(Field descendantField)
		{
			// The descendant field's type must descend from this field's type, else
			// ArgumentOutOfRangeException.
			if (!descendantField.Type.IsDescendantOf(field.Type))
				throw new ArgumentOutOfRangeException("descendantField", "Specified field is not a descendant one.");
			// The cloned list is assigned directly, bypassing OnValidate and OnInsert for the
			// copied validators.
			return new FieldAccessValidatorCollection(descendantField) { InnerList = (IList) ((ICloneable) InnerList).Clone() };
		}

		#region Constructors

		public FieldAccessValidatorCollection(Field field)
		{
			this.field = field;
		}

		#endregion
		#region Serialization support

		/// <exclude/>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The owner is saved under "Field" for the private constructor.
			info.AddValue("Field", field, typeof(Field));
		}
		private FieldAccessValidatorCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			field = (Field) info.GetValue("Field", typeof(Field));
		}

		#endregion

		#region IDebugDump members
		/// <exclude/>
		public override void DumpItem(object item, System.IO.TextWriter output, string indent)
		{
			IPropertyAccessValidator validator = (IPropertyAccessValidator)item;
			// One line per validator, using its ToString.
			output.WriteLine(indent + "{0}", validator.ToString());
		}
		#endregion
	}
}

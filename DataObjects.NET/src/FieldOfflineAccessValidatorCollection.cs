using System;
using System.Runtime.Serialization;

using DataObjects.NET.Core;
using DataObjects.NET.Exceptions;
using DataObjects.NET.Attributes;
using DataObjects.NET.Offline;
using IPropertyAccessValidator = DataObjects.NET.Offline.IPropertyAccessValidator;

namespace DataObjects.NET
{
	/// <summary>
	/// Collection of access validators for the <see cref="ObjectModel.Field"/>.
	/// </summary>
	[Serializable]
	public sealed class FieldOfflineAccessValidatorCollection: MarshalByRefLockableCollectionBase
	{
		/// <summary>
		/// Owning field. Every added offline validator is checked against it and attached to it.
		/// </summary>
		private ObjectModel.Field field;
		/// <summary>
		/// Gets the <see cref="ObjectModel.Field"/> instance this collection belongs to.
		/// </summary>
		public ObjectModel.Field Field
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
		/// Validates access to the specified <see cref="ObjectModel.Field"/> by evaluating
		/// all contained <see cref="IPropertyAccessValidator">access validators</see>.
		/// </summary>
		/// <param name="dataObject"></param>
		/// <param name="accessType"></param>
		/// <param name="accessCheckPoint"></param>
		/// <param name="propertyName"></param>
		/// <exception cref="OfflineAccessValidationException"/>
		public void  Validate(Offline.DataObject dataObject, AccessType accessType, AccessCheckPoint accessCheckPoint, string propertyName)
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
						// Any exception is wrapped as OfflineAccessValidationException with the
						// validator and property name, keeping the original as the inner
						// exception.
						throw new OfflineAccessValidationException(dataObject, this[i], propertyName, "Access validation error: " + ex.Message, ex);
					}
			}
		}


		/// <summary>
		/// Adds a <see cref="IPropertyAccessValidator"/> to the end of the <see cref="FieldOfflineAccessValidatorCollection"/>.
		/// </summary>
		/// <param name="accessValidator">The <see cref="IPropertyAccessValidator"/> to be added to the end 
		/// of the <see cref="FieldOfflineAccessValidatorCollection"/>.</param>
		/// <returns>The index at which the <paramref name="accessValidator"/> has been added.</returns>
		public int Add(IPropertyAccessValidator accessValidator)
		{
			return List.Add(accessValidator);
		}
		/// <summary>
		/// Determines whether the <see cref="FieldOfflineAccessValidatorCollection"/> contains a specific value.
		/// </summary>
		/// <param name="accessValidator">The <see cref="IPropertyAccessValidator"/> to locate in the 
		/// <see cref="FieldOfflineAccessValidatorCollection"/>.</param>
		/// <seealso cref="FieldOfflineAccessValidatorCollection.IndexOf"/>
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
		/// <seealso cref="FieldOfflineAccessValidatorCollection.Add"/>
		public void CopyTo(IPropertyAccessValidator[] accessValidators, int offset)
		{
			List.CopyTo(accessValidators, offset);
		}
		/// <summary>
		/// Searches for the specified <see cref="IPropertyAccessValidator"/> and 
		/// returns the its index.
		/// </summary>
		/// <param name="accessValidator">The <see cref="IPropertyAccessValidator"/> to locate in the 
		/// <see cref="FieldOfflineAccessValidatorCollection"/>.</param>
		/// <seealso cref="FieldOfflineAccessValidatorCollection.Contains"/>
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
		/// <see cref="FieldOfflineAccessValidatorCollection"/>.
		/// </summary>
		/// <param name="accessValidator"> The <see cref="IPropertyAccessValidator"/> to remove from the
		/// <see cref="FieldOfflineAccessValidatorCollection"/>.</param>
		/// <seealso cref="FieldOfflineAccessValidatorCollection.Contains"/>
		/// <seealso cref="FieldOfflineAccessValidatorCollection.RemoveAt"/>
		public void Remove(IPropertyAccessValidator accessValidator)
		{
			List.Remove(accessValidator);
		}

		/// <exclude/>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			IPropertyAccessValidator validator = value as IPropertyAccessValidator;
			// Only the offline IPropertyAccessValidator is accepted; the field's offline
			// applicability check then decides whether it may belong to this field.
			if (validator == null)
				throw new ArgumentException("The specified value is not an DataObjects.NET.Offline.IPropertyAccessValidator instance.");
			field.CheckOfflineAccessValidatorApplicability(validator);
		}
		/// <exclude/>
		protected override void OnInsert(int index, object value)
		{
			base.OnInsert(index, value);
			// The type test guards the attach, so a failed cast never reaches AttachToField.
			if (value is IPropertyAccessValidator) (value as IPropertyAccessValidator).AttachToField(field);
		}

		#region Constructors

		public FieldOfflineAccessValidatorCollection(ObjectModel.Field field)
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
			info.AddValue("Field", field, typeof(ObjectModel.Field));
		}
		private FieldOfflineAccessValidatorCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			field = (ObjectModel.Field) info.GetValue("Field", typeof(ObjectModel.Field));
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

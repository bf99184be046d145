/*
 * Carries a DataObjectCollection's loaded flag and element array through serialization, without
 * the collection itself. Collection must be set before deserialization finishes, because
 * OnDeserialization hands this object to SetContent.
 */
using System;
using DataObjects.NET.Offline;
using System.Runtime.Serialization;

namespace DataObjects.NET.ObjectModel.Fields.Helpers
{
  [Serializable]
  internal class SerializableDataObjectCollection : IDeserializationCallback
  {
    /// <summary>
    /// Left out of the serialized data, so after deserialization it is null until the Collection
    /// setter assigns it.
    /// </summary>
    [NonSerialized]
    DataObjectCollection collection;
    bool isLoaded;
    DataObject[] elements;
    
    #region Public methods 

    public void OnDeserialization(object sender)
    {
      collection.SetContent(this);
    }

    #endregion Public methods

    #region Public properties

    public DataObjectCollection Collection {
      get { return collection; }
      set { collection = value; }
    }

    public bool IsLoaded {
      get { return isLoaded; }
    }

    public DataObject[] Elements {
      get { return elements;  }
    }

    #endregion
    
    #region Constructors

    public SerializableDataObjectCollection(bool isLoaded, DataObject[] elements)
    {
      this.isLoaded = isLoaded;
      this.elements = elements;
    }
    
    #endregion
  }
}

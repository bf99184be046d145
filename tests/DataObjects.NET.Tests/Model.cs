using System.Collections;
using DataObjects.NET;
using DataObjects.NET.Attributes;
using DataObjects.NET.Helpers;

namespace DataObjects.NET.Tests
{
  public struct Address
  {
    public string City;
    public short Zip;
  }

  public class Person : DataObject
  {
    [Persistent, Length(40)]
    [Validator(typeof(DisallowNull))]
    public string Name { get { return (string)GetProperty("Name"); } set { SetProperty("Name", value); } }

    [Persistent, Alias("Years")]
    [Validator(typeof(LowerBoundTruncator), 0)]
    public short Age { get { return (short)GetProperty("Age"); } set { SetProperty("Age", value); } }

    [Persistent]
    public float Height { get { return (float)GetProperty("Height"); } set { SetProperty("Height", value); } }

    [Persistent]
    public Address Home { get { return (Address)GetProperty("Home"); } set { SetProperty("Home", value); } }

    [Persistent]
    public Person Friend { get { return (Person)GetProperty("Friend"); } set { SetProperty("Friend", value); } }

    [Persistent, PropertyType(typeof(Person))]
    public IEnumerable Children { get { return (IEnumerable)GetProperty("Children"); } }
  }

  public class Employee : Person
  {
    [Persistent]
    public string Title { get { return (string)GetProperty("Title"); } set { SetProperty("Title", value); } }
  }
}

namespace DataObjects.NET.Tests
{
  [ShareAncestorTable]
  public class Manager : Employee
  {
    [Persistent]
    public short Level { get { return (short)GetProperty("Level"); } set { SetProperty("Level", value); } }
  }
}

namespace DataObjects.NET.Tests
{
  public class Badge : DataObject
  {
    [Persistent]
    [AccessValidator(AccessType.Read, AccessCheckPoint.All, typeof(DisableValidator))]
    public string Code { get { return (string)GetProperty("Code"); } set { SetProperty("Code", value); } }

    [Persistent, Translatable]
    public string Label { get { return (string)GetProperty("Label"); } set { SetProperty("Label", value); } }
  }
}

namespace DataObjects.NET.Tests
{
  public class Tagged : DataObject
  {
    [Persistent, PropertyType(typeof(string))]
    public ValueTypeCollection Tags { get { return (ValueTypeCollection)GetProperty("Tags"); } }
  }
}

namespace DataObjects.NET.Tests
{
  public class LocalTagged : Tagged
  {
    [Persistent]
    public string Place { get { return (string)GetProperty("Place"); } set { SetProperty("Place", value); } }
  }

  [ShareAncestorTable]
  public class OutletTagged : LocalTagged
  {
  }
}

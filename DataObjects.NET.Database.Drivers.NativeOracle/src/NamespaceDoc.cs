namespace DataObjects.NET.Database.Drivers.NativeOracle
{
    ///<exclude/>
    class NamespaceDoc
    {
    }
}

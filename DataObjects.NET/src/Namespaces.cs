// Namespaces that in-build files import but that hold no type of the build.
namespace DataObjects.NET.Core {}
namespace DataObjects.NET.ObjectModel.Internals {}
namespace DataObjects.NET.SchemaModel {}
namespace DataObjects.NET.SchemaModel.Internals {}
namespace DataObjects.NET.StorageModel {}
namespace DataObjects.NET.QueryModel {}
namespace DataObjects.NET.ExecutionModel {}
namespace DataObjects.NET.CodeBuilder {}
namespace DataObjects.NET.Utils {}
namespace DataObjects.NET.Resources {}
namespace DataObjects.NET.Integrity {}
namespace DataObjects.NET.DriverTypeSpecific {}
namespace DataObjects.NET.Configuration {}
namespace DataObjects.NET.Caching {}

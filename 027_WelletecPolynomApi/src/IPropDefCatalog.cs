namespace Welletec.Polynom.Api
{
    public interface IPropDefCatalog : IBaseCatalog, IPropDefGroupOwner, IBaseGroupOwner
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IPropDefGroup CreatePropDefGroup(string name, global::System.Guid? id = default, global::Welletec.Polynom.Api.ObjectStorageType storageType = (global::Welletec.Polynom.Api.ObjectStorageType)0) => throw new NotSupportedException();
    }
}

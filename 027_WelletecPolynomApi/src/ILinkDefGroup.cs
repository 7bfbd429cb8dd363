namespace Welletec.Polynom.Api
{
    public interface ILinkDefGroup : IBaseGroup, IDeleteableApiObject, ILinkDefGroupOwner, IBaseGroupOwner
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.ILinkDefGroup ParentGroup { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        bool CanMoveTo(global::Welletec.Polynom.Api.ILinkDefGroupOwner destinationGroupOwner) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.ILinkDefGroup CreateLinkDefGroup(string name, global::System.Guid? id = default, global::Welletec.Polynom.Api.ObjectStorageType storageType = (global::Welletec.Polynom.Api.ObjectStorageType)0) => throw new NotSupportedException();
        void MoveTo(global::Welletec.Polynom.Api.ILinkDefGroupOwner destinationGroupOwner) => throw new NotSupportedException();

        ILinkDefinition CreateLinkDefinition(string sourceName, string destinationName, LinkEndMultiplicity? sourceMultiplicity = null,
            LinkEndMultiplicity? destinationMultiplicity = null, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent,
            System.Guid? sourceEndId = null, System.Guid? destinationEndId = null);
    }
}

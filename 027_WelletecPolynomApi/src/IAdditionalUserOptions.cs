namespace Welletec.Polynom.Api
{
    public interface IAdditionalUserOptions : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        bool IsSuitableForAllRestrictedLists { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        bool IsWithoutAllRestrictedLists { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IUserOptionsForRestrictedList> UserOptionsForRestrictedLists { get => throw new NotSupportedException(); }
    }
}

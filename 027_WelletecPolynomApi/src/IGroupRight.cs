namespace Welletec.Polynom.Api
{
    public interface IGroupRight : IStructureRight
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        bool IsOverridden { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}

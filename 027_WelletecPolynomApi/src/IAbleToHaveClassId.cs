namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveClassId : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        string ClassId { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        void RecalculateUniqueIdForInheritors();
    }
}

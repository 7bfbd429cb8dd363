namespace Welletec.Polynom.Api
{
    public interface IOverlappedAppointedConcept : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IAppointedConcept AppointedConcept { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IConceptAppointer ConceptAppointer { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        bool IsDisabled { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}

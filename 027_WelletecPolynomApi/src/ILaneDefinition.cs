namespace Welletec.Polynom.Api
{
    public interface ILaneDefinition : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IBusinessProcessDefinition BusinessProcessDefinition { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IBusinessProcessItemDefinition> BusinessProcessItemDefinitions { get => throw new NotSupportedException(); }
        bool IsNatureApproving { get => throw new NotSupportedException(); }
        bool IsNatureExecution { get => throw new NotSupportedException(); }
        bool IsNatureFinish { get => throw new NotSupportedException(); }
        bool IsNatureInitiation { get => throw new NotSupportedException(); }
    }
}

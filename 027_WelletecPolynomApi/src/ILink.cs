namespace Welletec.Polynom.Api
{
    public interface ILink : IApiObject, IPropertyOwnerScope, IAbleToHaveName
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.ILinkInstance GetLinkInstance(global::Welletec.Polynom.Api.ILinkable linkable) => throw new NotSupportedException();

        ILinkDefinitionEnd LinkDefinitionEnd { get; }

        IApiReadOnlyCollection<ILinkable> LinkedItems { get; }

        ILinkable SourceLinkedItem { get; }
    }
}

namespace Welletec.Polynom.Api
{
    public interface ILinkable : IApiObject
    {
        ILink GetLink(ILinkDefinitionEnd linkDefinitionEnd);

        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IElement LinkedElement { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.ILinkableEndsTree CreateLinkableEndsTree(global::Welletec.Polynom.Api.LinkDefClassificationTreeOptions options = (global::Welletec.Polynom.Api.LinkDefClassificationTreeOptions)0, global::System.Collections.Generic.ISet<global::Welletec.Polynom.Api.LinkEndMultiplicity> showMultiplicities = default) => throw new NotSupportedException();
    }
}

namespace Welletec.Polynom.Api
{
    public interface ILinkDefinitionEnd : IApiObject, ICodeableApiObject, IAbsoluteCodeableApiObject, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IAbleToHaveId
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        string AbsoluteCode { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        bool Aggregate { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IComplexCondition ComplexConditionForScopesRestriction { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.ILinkDefinition Definition { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IPropertyOwnerScope FinalScope { get => throw new NotSupportedException(); }
        string FullName { get => throw new NotSupportedException(); }
        bool IsMultiple { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IJoinPointsCount JoinPointsCount { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.LinkEndMultiplicity Multiplicity { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.ILinkDefinitionEnd OtherEnd { get => throw new NotSupportedException(); }
        string RefersAs { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string ShortName { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.ILinkInstance CreateLink(global::Welletec.Polynom.Api.ILinkable otherEndLinkableItem, global::Welletec.Polynom.Api.ILinkable thisEndLinkableItem) => throw new NotSupportedException();
        void CreateLink(global::Welletec.Polynom.Api.ILinkable otherEndLinkableItem, global::System.Collections.Generic.IEnumerable<global::Welletec.Polynom.Api.ILinkable> thisEndLinkableItems) => throw new NotSupportedException();
        void DeleteLink(global::Welletec.Polynom.Api.ILinkable otherEndLinkableItem, global::Welletec.Polynom.Api.ILinkable thisEndLinkableItem) => throw new NotSupportedException();
        void DeleteLinks(global::Welletec.Polynom.Api.ILinkable otherEndLinkableItem) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.ILink GetLink(global::Welletec.Polynom.Api.ILinkable linkableItem) => throw new NotSupportedException();

        bool AddScope(ILinkScope linkScope);
    }
}

/*
 * Declares a factory bound to one group. It holds factory tables, template viewpoint table
 * definitions and location contract property sources. Tables and templates are created through the
 * factory, while property sources are added and removed by reference. Its AbsoluteCode has a
 * default body that throws NotSupportedException, so an implementation has to supply its own.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

public interface IElementFactory : IDeleteableApiObject, ICodeableApiObject, IAbsoluteCodeableApiObject
{
    // Read by the application server on its in-process objects (the wrapper member of the same name).
    string AbsoluteCode { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    IGroup Group { get; }
    IApiReadOnlyCollection<IElementFactoryTable> ElementFactoryTables { get; }
    IApiReadOnlyCollection<IViewpointTableDefinition> TemplateViewpointTableDefinitions { get; }
    IApiReadOnlyCollection<IContractPropertySource> LocationContractPropertySources { get; }
    IElementFactoryTable CreateElementFactoryTable(string nameTable);
    IViewpointTableDefinition CreateTemplateViewpointTableDefinition(Guid? id = null);
    void AddLocationContractPropertySource(IContractPropertySource cps);
    void RemoveLocationContractPropertySource(IContractPropertySource cps);
}

/*
 * Declares a table belonging to a factory, which can be reached back through ElementFactory. The
 * table holds rows, core contract property sources with their contracts, and an optional prefix.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

public interface IElementFactoryTable : IConceptAppointer, IAbleToHaveId, IDeleteableApiObject, IAbsoluteCodeableApiObject, IPropertyOwnerScope, IStructureItemWithTableSettings
{
    IElementFactory ElementFactory { get; }
    IApiReadOnlyCollection<IElementFactoryTableRow> ElementFactoryTableRows { get; }
    IApiReadOnlyCollection<IContractPropertySource> CoreContractPropertySources { get; }
    IApiReadOnlyCollection<IContract> CoreContracts { get; }
    string? Prefix { get; set; }
    IElementFactoryTableRow CreateElementFactoryTableRow();
    void AddCoreContractPropertySource(IContractPropertySource cps);
    void RemoveCoreContractPropertySource(IContractPropertySource cps);
    /// <summary>
    /// Building the table is asynchronous, and the operation yields an ITable when it completes.
    /// </summary>
    IAsyncOperation<ITable> CreateTableAsync();
}

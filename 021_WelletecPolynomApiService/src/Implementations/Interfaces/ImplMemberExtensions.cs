using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Views of the implementation interfaces that the implementations read under other names: the
/// appointer as its API object and the wrapper objects behind the API objects.
/// </summary>
internal static class ImplMemberExtensions
{
    extension(IConceptAppointerImpl conceptAppointerImpl)
    {
        public IConceptAppointer Appointer => conceptAppointerImpl.ConceptAppointer;

        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer? ModelConceptAppointer =>
            conceptAppointerImpl.ConceptAppointer.WrapperConceptAppointer;
    }

    extension(IDocumentOwnerImpl documentOwnerImpl)
    {
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentOwner? ModelDocumentOwner =>
            documentOwnerImpl.DocumentOwner.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentOwner>();
    }

    extension(IFormulaAppointerImpl formulaAppointerImpl)
    {
        public IFormulaAppointer Appointer => formulaAppointerImpl.FormulaAppointer;
    }
}

/*
 * Factory that turns stored data records into formula-package model objects, with one Create
 * method for each data interface. CreateFormulaCatalogNode yields an IFormulaGroup.
 * CreateEvaluationInfo and CreateLinkedPropertyInfo need no data, and
 * CreateFormulaAppointerBehavior wraps an existing appointer. The factory is IDisposable, so its
 * owner disposes it.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using System;

    public interface IFormulasPackageFactory : IModelObjectsFactory, IDisposable
    {
        IEvaluationPropertyInfo CreateEvaluationInfo();
        ILinkedPropertyInfo CreateLinkedPropertyInfo();


        IOwnerFormula CreateOwnerFormula(IOwnerFormulaData data);
        IAppointedFormula CreateAppointedFormula(IAppointedFormulaData data);
        IFormulaGroup CreateFormulaCatalogNode(IFormulaGroupData data);
        IFormula CreateFormula(IFormulaData data);
        IFormulaParameter CreateFormulaParameter(IFormulaParameterData data);
        IFormulaCatalog CreateFormulaCatalog(IFormulaCatalogData data);
        IFormulaAppointerBehavior CreateFormulaAppointerBehavior(IFormulaAppointer formulaAppointer);
    }
}

namespace Welletec.Polynom.Api
{
    public interface IFormulaAppointer : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IAsyncOperation EvaluateFormulasAsync() => throw new NotSupportedException();

        IApiReadOnlyCollection<IAppointedFormula> AllAppointedFormulas { get; }

        IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula);
    }
}

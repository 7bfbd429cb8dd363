/*
 * Wraps appointed-formula data as a model object that links a formula, a formula appointer and a
 * target qualifier. Each property getter builds a fresh model object from the stored data through
 * the registry's factories, and each setter writes the wrapped data back. Changing the formula,
 * finishing creation and preparing deletion all report to the current appointer through
 * OnAppointedFormulaChanged. CalculateRight reads the right from the appointer's data and keeps a
 * right-changed event provider subscribed to that same appointer.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;

public class AppointedFormula : ModelObject, IAppointedFormula
{
    private readonly IPropertiesModelRegistry _registry;
    private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
    private object _subscribedAppointer;

    public AppointedFormula(IAppointedFormulaData data,
        IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
    }

    /// <summary>
    /// Re-exposes the base data with its specific type; the constructor only accepts
    /// IAppointedFormulaData, so the cast holds.
    /// </summary>
    public new IAppointedFormulaData Data => (IAppointedFormulaData)base.Data;

    public IFormula Formula
    {
        // A new wrapper is built on every read, so two reads may return different instances for
        // the same data.
        get => _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateFormula(Data.Formula);
        set
        {
            var oldFormula = Formula;
            var newFormula = value;
            // Uses == on the IFormula values; when they match, no data is written and the
            // appointer is not notified.
            if (oldFormula == newFormula)
            {
                return;
            }

            // Null clears the stored formula data.
            Data.Formula = newFormula?.Data;
            // The appointer is notified only after the data already holds the new formula.
            FormulaAppointer.OnAppointedFormulaChanged(this);
        }
    }

    public IFormulaAppointer FormulaAppointer
    {
        get => (IFormulaAppointer)_registry.ModelObjectsFactory.Create(Data.FormulaAppointer);
        set => Data.FormulaAppointer = value?.Data;
    }

    public IFormulaTargetQualifier FormulaTargetQualifier
    {
        get => (IFormulaTargetQualifier)_registry.ModelObjectsFactory.Create(Data.FormulaTargetQualifier);
        set => Data.FormulaTargetQualifier = value?.Data;
    }

    public void SetFormula(IFormula formula)
    {
        // Unlike the Formula setter, a null formula raises ArgumentException instead of clearing
        // the value.
        Formula = formula ?? throw new ArgumentException(StringResources.FormualCannotBeUndefinedException);
    }

    public void Delete()
    {
        Data.PrivateDelete();
    }

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        // Maps each data member change to a property-changed notification of the same name; other
        // names get only the base handling.
        switch (memberName)
        {
            case "Formula":
                OnPropertyChanged("Formula");
                break;
            case "FormulaAppointer":
                OnPropertyChanged("FormulaAppointer");
                break;
            case "FormulaTargetQualifier":
                OnPropertyChanged("FormulaTargetQualifier");
                break;
        }
    }

    public Right? CalculateRight()
    {
        var appointer = FormulaAppointer.Data;
        // The provider is created and subscribed on the first call, and again whenever the
        // appointer differs from the one it follows.
        if (_rightChangedEventProvider == null || !Equals(_subscribedAppointer, appointer))
        {
            _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
            _rightChangedEventProvider.SubscribeFor(appointer);
            _subscribedAppointer = appointer;
        }

        // The result may be null, since the return type is Right?.
        return appointer.Right;
    }

    public void CompleteCreate()
    {
        // Creation and deletion both notify the appointer, just as a formula change does.
        FormulaAppointer.OnAppointedFormulaChanged(this);
    }

    public void PrepareDelete()
    {
        FormulaAppointer.OnAppointedFormulaChanged(this);
    }
}

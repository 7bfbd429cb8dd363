/*
 * Wraps an overlapped-entry data record as a model object. The record ties an appointed concept to
 * the appointer whose customized list holds it and carries a disabled flag. Data-level member
 * changes are mapped to the wrapper's property names.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing; 

public class OverlappedAppointedConcept : ModelObject, IOverlappedAppointedConcept
{
    private readonly IPropertiesModelRegistry _registry;

    public OverlappedAppointedConcept(
        IOverlappedAppointedConceptData data,
        IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
    }

    /// <summary>
    /// Hides the base Data with the typed record that the other members read.
    /// </summary>
    public new IOverlappedAppointedConceptData Data => (IOverlappedAppointedConceptData)base.Data;

    public void Delete() => Data.PrivateDelete();

    public bool IsDisabled
    {
        get => Data.IsDisabled;
        set
        {
            // Writing the current value does nothing. Otherwise the owning appointer, if any, is
            // told, since effective lists depend on this flag.
            if (IsDisabled == value) return;
            Data.IsDisabled = value;
            ConceptAppointer?.OnAppointedConceptChanged();
        }
    }

    public IAppointedConcept AppointedConcept
    {
        // A new model object is created by the factory on each read. The setter stores only the
        // data of its value, or null.
        get => _registry.ConceptsPackageRegistry
            .ModelObjectsFactory.CreateAppointedConcept(Data.CustomizedAppointedConcept);
        set => Data.CustomizedAppointedConcept = value?.Data;
    }

    public IConceptAppointer ConceptAppointer
    {
        get => (IConceptAppointer)_registry.ModelObjectsFactory
            .Create(Data.CustomizedConceptAppointing);
        set => Data.CustomizedConceptAppointing = value?.Data;
    }

    /// <summary>
    /// Maps data member names onto the wrapper's properties. CustomizedAppointedConcept changes
    /// raise AppointedConcept, and CustomizedConceptAppointing changes raise ConceptAppointer.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        switch (memberName)
        {
            case nameof(IsDisabled): OnPropertyChanged(nameof(IsDisabled)); break;
            case nameof(IOverlappedAppointedConceptData.CustomizedAppointedConcept):
                OnPropertyChanged(nameof(AppointedConcept));
                break;
            case nameof(IOverlappedAppointedConceptData.CustomizedConceptAppointing):
                OnPropertyChanged(nameof(ConceptAppointer));
                break;
        }
    }

    public override string ToString() =>
        $@"- overlapped: {AppointedConcept.Concept.Name} [IsDisabled={IsDisabled}]";
}

/*
 * Wraps a concept-to-concept data record as a model object whose two concept links are read
 * through the registry's concept factory and written back to the data. Member-change events from
 * the data are re-raised as property-change notifications for those links.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
  public class ConceptToConcept : ModelObject, IConceptToConcept
  {
    private readonly IPropertiesModelRegistry _registry;

    public ConceptToConcept(
      IConceptToConceptData data,
      IPropertiesModelRegistry registry,
      ISubscriptionsManager subscriptionsManager)
      : base(data, subscriptionsManager, registry)
    {
      _registry = registry;
    }

    public new IConceptToConceptData Data => (IConceptToConceptData) base.Data;

    public IConcept AllSubConcepts
    {
      // Each read asks the concepts factory to wrap the data's current value, so nothing is cached
      // on this wrapper.
      get => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConcept(Data.AllSubConcepts);
      // Only the wrapped data is stored, and a null value clears the link.
      set => Data.AllSubConcepts = value?.Data;
    }

    public IConcept AllSuperConcepts
    {
      get => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConcept(Data.AllSuperConcepts);
      set => Data.AllSuperConcepts = value?.Data;
    }

    /// <summary>
    /// Runs the base handling first, then re-raises the change under the same name for either
    /// concept link; other member names get only the base handling.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
      base.ProcessMemberChangedEvent(memberName);
      switch (memberName)
      {
        case "AllSubConcepts":
          OnPropertyChanged("AllSubConcepts");
          break;
        case "AllSuperConcepts":
          OnPropertyChanged("AllSuperConcepts");
          break;
      }
    }
  }
}

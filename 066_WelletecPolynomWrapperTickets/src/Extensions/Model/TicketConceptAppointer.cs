/*
 * Adapts ticket concept-appointer data to the shared concept-appointer model, so that tickets can
 * have concepts appointed to them like other property owners. Almost all concept work (adding,
 * removing, ordering, overlapping and listing appointed concepts) goes to one behaviour object,
 * built in the constructor by the concepts package factory with this instance as its owner. What
 * this class adds for tickets is a flat hierarchy with no super- or sub-appointers, a fixed
 * identifier, and an access right read from the linked tickets manager. That right is watched for
 * changes once it has first been read.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
  /// <summary>
  /// Ticket-specific appointer contract; the two new members hide the base ones with narrower
  /// ticket types.
  /// </summary>
  public interface ITicketConceptAppointer : IConceptAppointer
  {
    new ITicketConceptAppointerData Data { get; }
    // roles
    new ITicketsManager TicketsManager { get; }
  }

  /// <summary>
  /// The public surface mostly forwards to _conceptAppointerBehavior; ModelObject supplies the
  /// data, subscriptions and registry plumbing.
  /// </summary>
  public class TicketConceptAppointer : ModelObject, ITicketConceptAppointer
  {
    /// <summary>
    /// Kept for the tickets model factory; the base class also receives it.
    /// </summary>
    private readonly ITicketsModelRegistry _registry;
    /// <summary>
    /// Owns the concept-appointing logic; every collection and concept operation below is passed
    /// through to it.
    /// </summary>
    private readonly IConceptAppointerBehavior _conceptAppointerBehavior;
    /// <summary>
    /// Stays null until CalculateRight first runs, so the subscription is made lazily and only once
    /// per instance.
    /// </summary>
    private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
    public TicketConceptAppointer(ITicketConceptAppointerData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
              : base(data, subscriptionsManager, registry)
    {
      _registry = registry;
      // Passing this lets the behaviour call back into the appointer, for example through
      // GetPredefinedConcepts, Data or IsReverseOrder.
      _conceptAppointerBehavior = _registry.PropertiesModelRegistry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptAppointerBehavior(this);
    }

    /// <summary>
    /// The cast holds because the constructor only accepts ITicketConceptAppointerData and hands it
    /// to the base.
    /// </summary>
    public new ITicketConceptAppointerData Data { get { return (ITicketConceptAppointerData)base.Data; } }

    /// <summary>
    /// Asks the factory for a manager wrapper around Data.TicketsManager on every access; no
    /// wrapper is stored here.
    /// </summary>
    public ITicketsManager TicketsManager { get { return _registry.TicketsModelFactory.CreateTicketsManager(Data.TicketsManager); } }
    public bool IsReverseOrder { get { return this._conceptAppointerBehavior.IsReverseOrder; } set { this._conceptAppointerBehavior.IsReverseOrder = value; } }
    public IModelCollection<IAppointedConcept> AllAppointedConcepts { get { return _conceptAppointerBehavior.AllAppointedConcepts; } }
    public IModelCollection<IAppointedConcept> AppointedConcepts { get { return _conceptAppointerBehavior.AppointedConcepts; } }
    public IModelCollection<IConcept> Concepts { get { return _conceptAppointerBehavior.Concepts; } }
    public IModelCollection<IAppointedConcept> CustomizedAppointedConcept { get { return _conceptAppointerBehavior.CustomizedAppointedConcept; } }
    public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts { get { return _conceptAppointerBehavior.EffectiveAppointedConcepts; } }
    public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData { get { return _conceptAppointerBehavior.OverlappedAppointedConceptData; } }
    /// <summary>
    /// Tickets form a flat hierarchy: there are no sub-appointers or realizers, and SuperAppointer
    /// returns null.
    /// </summary>
    public IModelCollection<IConceptAppointer> SubAppointers { get { return GetEmptyCollection<IConceptAppointer>(); } }
    public IModelCollection<global::Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner> Realizers { get { return GetEmptyCollection<global::Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner>(); } }

    /// <summary>
    /// Reports the run-time class of TicketData as the class of objects that realize these
    /// concepts.
    /// </summary>
    public IRunTimeClass RealizersRunTimeClass { get { return TicketData.RunTimeClass(); } }
    public IConceptAppointer SuperAppointer { get { return null; } }
    
    /// <summary>
    /// The single-argument overload passes option value 1; CompleteCreate uses value 7 instead.
    /// </summary>
    public IAppointedConcept AddConcept(IConcept concept) { return AddConcept(concept, (AppointedConceptOptions)1); }
    public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options) { return _conceptAppointerBehavior.AddConcept(concept, options); }
    public bool RemoveConcept(IConcept concept) { return _conceptAppointerBehavior.RemoveConcept(concept); }
    public bool RemoveConceptAndItsOwnRealizations(IConcept concept) { return _conceptAppointerBehavior.RemoveConceptAndItsOwnRealizations(concept); }
    
    public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept) { return _conceptAppointerBehavior.CustomizedAppointedConceptIndexOf(appointedConcept); }
    public void CustomizedAppointedConceptMove(int oldIndex, int index) { _conceptAppointerBehavior.CustomizedAppointedConceptMove(oldIndex, index); }
    public IEnumerable<IConcept> GetAutoAppointedConcepts() { return _conceptAppointerBehavior.GetAutoAppointedConcepts(); }
    
    public IAppointedConcept EnsureRoleConcept(IConcept obj) { return _conceptAppointerBehavior.EnsureRoleConcept(obj); }
    public IAppointedConcept GetRoleConcept(IConcept obj) { return _conceptAppointerBehavior.GetRoleConcept(obj); }
    public bool RemoveRoleConcept(IConcept obj) { return _conceptAppointerBehavior.RemoveRoleConcept(obj); }
    
    public IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj) { return _conceptAppointerBehavior.EnsureRoleCustomizedAppointedConcept(obj); }
    public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept obj) { return _conceptAppointerBehavior.GetOverlappedAppointedConcept(obj); }
    public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj) { return _conceptAppointerBehavior.RemoveRoleCustomizedAppointedConcept(obj); }
    
    public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort) { _conceptAppointerBehavior.AddOverlapped(appointedConcept, useSort); }
    public void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false) { _conceptAppointerBehavior.RemoveOverlapped(appointedConcept, remove); }
    
    public void MoveAppointedConcept(IAppointedConcept appointedConcept) { _conceptAppointerBehavior.MoveAppointedConcept(appointedConcept); }
    public IList<IConcept> GetPredefinedConcepts() { return _conceptAppointerBehavior.GetPredefinedConcepts(); }
    public int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept) { return _conceptAppointerBehavior.AppointedConceptDataIndexOf(appointedConcept); }
    public void AppointedConceptDataMove(int oldPosition, int newPosition) { _conceptAppointerBehavior.AppointedConceptDataMove(oldPosition, newPosition); }
    public IAppointedConcept GetAppointedConcept(IConcept concept) { return _conceptAppointerBehavior.GetAppointedConcept(concept); }
    /// <summary>
    /// All three change notifications do nothing, so appointed-concept changes are not pushed
    /// further from this appointer.
    /// </summary>
    public void OnAppointedConceptChangedRecursive() { }
    public void OnAppointedConceptChanged() { }
    public void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept) { }
    /// <summary>
    /// The Guid is parsed on each call and is the same for every instance. It does not depend on
    /// Data.Id.
    /// </summary>
    public Guid Id { get { return Guid.Parse("8351FB29-BA10-4273-9B0C-7B82CCD85255"); } }
    /// <summary>
    /// The explicit implementation returns the same data object under the base interface type.
    /// </summary>
    IConceptAppointerData IConceptAppointer.Data { get { return Data; } }

    /// <summary>
    /// Appoints every concept from GetPredefinedConcepts through the behaviour, using option value
    /// 7.
    /// </summary>
    public void CompleteCreate()
    {
      foreach (var concept in GetPredefinedConcepts())
      {
        AddConcept(concept, (AppointedConceptOptions)7);
      }
    }

    public Right? CalculateRight()
    {
      // The first call creates the event provider and subscribes it to the tickets manager data.
      // Later calls skip this, so only one subscription is made per instance.
      if (_rightChangedEventProvider == null)
      {
        _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
        _rightChangedEventProvider.SubscribeFor(TicketsManager.Data);
      }
      // The right is always the tickets manager's current right; this object keeps none of its
      // own.
      return TicketsManager.Data.Right;
    }
  }
}

/*
 * Wraps formula-parameter data. Body, Name, Id and the owning formula pass straight through to the
 * data object. Position is a calculated member: it is derived from the parameter's index in its
 * formula's Parameters, and setting it moves the parameter within that list. The member subscribes
 * to the Parameters publisher, so the value follows reordering. Changes to data members are
 * re-raised as property notifications under the wrapper's names, and an OwnerFormula change is
 * reported as Formula.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
public class FormulaParameter : ModelObject, IFormulaParameter
{
    private readonly IPropertiesModelRegistry _registry;
    private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
    public FormulaParameter(IFormulaParameterData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry) => _registry = registry;
    private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;
    ICoreObject IModelObject.Data => Data;
    public new IFormulaParameterData Data => (IFormulaParameterData)base.Data;
    public string Body
    {
        get => Data.Body;
        set => Data.Body = value;
    }
    public new string Name
    {
        get => Data.Name;
        // Square brackets are replaced with underscores before storing, so "a[1]" is stored as
        // "a_1_". A null value throws NullReferenceException at the first Replace.
        set => Data.Name = value.Replace('[', '_').Replace(']', '_');
    }
    private ICalculatedMember<int> _positionMember;
    /// <summary>
    /// Created on first use. DerivePosition supplies the value, SubscribePosition supplies the
    /// publisher to watch, and ReverseDerivePosition handles writes.
    /// </summary>
    private ICalculatedMember<int> PositionMember => _positionMember ?? (_positionMember = MembersFactory.CreateCalculatedMember(this, DerivePosition, "Position", SubscribePosition, ReverseDerivePosition));
    public int Position
    {
        get => PositionMember.Value;
        set => PositionMember.Value = value;
    }
    public IFormula Formula
    {
        // The getter asks the factory for a wrapper around the current owner data on every read.
        // The setter stores only the data object, and null clears the owner.
        get => _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateFormula(Data.OwnerFormula);
        set => Data.OwnerFormula = value?.Data;
    }
    public Right? CalculateRight()
    {
        if (_rightChangedEventProvider == null)
        {
            _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
            _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
        }
        return _registry.DefinitionsSecurity.Data.Right;
    }
    /// <summary>
    /// Deletion goes straight to the data object's PrivateDelete.
    /// </summary>
    public void Delete()
    {
        Data.PrivateDelete();
    }
    private int DerivePosition()
    {
        // The value is whatever index the owning formula reports for this parameter.
        return Formula.ParametersIndexOf(this);
    }
    private bool ReverseDerivePosition(int value)
    {
        // Moves the parameter from its current index to the requested one. For example, at index 2
        // a write of 0 calls ParametersMove(2, 0). The method always reports success.
        Formula.ParametersMove(Formula.ParametersIndexOf(this), value);
        return true;
    }
    private IPublisher SubscribePosition()
    {
        return Formula.Parameters;
    }
    /// <summary>
    /// After the base signs its derived members, the position member is subscribed as well, so it
    /// tracks the Parameters list before its first read.
    /// </summary>
    public override void SignAllDerived()
    {
        base.SignAllDerived();
        PositionMember.SubscribeValue();
    }
    /// <summary>
    /// Only Body, Name and OwnerFormula are mapped. Other member names get only the base handling.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        switch (memberName)
        {
            case "Body":
                OnPropertyChanged("Body");
                break;
            case "Name":
                OnPropertyChanged("Name");
                break;
            case "OwnerFormula":
                OnPropertyChanged("Formula");
                break;
        }
    }
    public System.Guid Id
    {
        get => Data.Id;
        set => Data.Id = value;
    }
}

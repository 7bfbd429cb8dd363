/*
 * Client-side proxy for a link definition held elsewhere, reached through ProxyClient and the
 * metadata descriptors. Each scalar or reference property hands its backing field by reference to
 * RequestData, and setters to SendData, along with the descriptor that names the member.
 * Collection properties are built on first use by EnsureManagedCollection into their nullable
 * fields. Operations go to ProxyClient.Execute with this object and a method descriptor. The
 * SetValue and GetValue overrides map a byte member index onto the same backing fields, deferring
 * first to the base class.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// Members that come from shared interfaces (code, name, description, id, concept appointing) are
/// addressed with two descriptors, LinkDefinition as the owner plus the interface member, while
/// members declared on LinkDefinition itself need only their own descriptor.
/// </summary>
internal class LinkDefinition : ApiObject, ILinkDefinition
{
    private IReadOnlyList<IStatisticItem>? _statistic;
    private LinkDefinitionDirection _direction;
    private bool _useForFiltering;
    private string? _code;
    /// <summary>
    /// Created once in the constructor and never replaced; only its InnerValue changes, so every
    /// caller of Description shares this single wrapper.
    /// </summary>
    private readonly RtfString _description;
    private string? _name;
    private ILinkDefinitionEnd? _source;
    private ILinkDefinitionEnd? _destination;
    private ILinkDefGroup? _ownerGroup;
    private string? _absoluteCode;
    private IBaseGroup? _ownerBaseGroup;
    /// <summary>
    /// The managed collection fields stay null until their property is first read, and
    /// EnsureManagedCollection fills them through the ref argument.
    /// </summary>
    private ManagedApiCollection? _appointedConcepts;
    private ManagedApiCollection? _allAppointedConcepts;
    private ManagedApiCollection? _effectiveAppointedConcepts;
    private IConceptAppointer? _superAppointer;
    private ManagedApiCollection? _subAppointers;
    private bool _isReverseOrder;
    private ManagedApiCollection? _concepts;
    private ManagedApiCollection? _comparingConditionDefinitions;
    private CompatibilityDirection _compatibilityDirection;
    private Guid _id;

    /// <summary>
    /// The description wrapper is bound to this object and the Description member here, so the
    /// getter below only has to refresh its inner text.
    /// </summary>
    public LinkDefinition(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
    {
        _description = new RtfString(
            this,
            Metadata.Meta.Meta.LinkDefinition,
            Metadata.Meta.Meta.IntfAbleToHaveDescription.Description);
    }
    
    /// <summary>
    /// Fetched through ProxyClient on every read instead of being cached in a managed collection
    /// like the other collection properties.
    /// </summary>
    public IReadOnlyList<IStatisticItem> Statistic =>
        ProxyClient.GetReadOnlyCollection<IStatisticItem, ILinkDefinition>(
            this,
            Metadata.Meta.Meta.LinkDefinition.Statistic);
    
    public LinkDefinitionDirection Direction
    {
        get => RequestData(Metadata.Meta.Meta.LinkDefinition.Direction, ref _direction);
        set => SendData(Metadata.Meta.Meta.LinkDefinition.Direction, ref _direction, value);
    }

    public bool UseForFiltering
    {
        get => RequestData(Metadata.Meta.Meta.LinkDefinition.UseForFiltering, ref _useForFiltering);
        set => SendData(Metadata.Meta.Meta.LinkDefinition.UseForFiltering, ref _useForFiltering, value);
    }

    public string Code
    {
        // Code is an interface member, so the LinkDefinition descriptor is passed first to qualify
        // which owner's Code slot is meant.
        get => RequestData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfCodeableApiObject.Code, ref _code);
        set => SendData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfCodeableApiObject.Code, ref _code, value);
    }

    public IRtfString Description
    {
        // RequestData writes the current text into the wrapper's InnerValue field by reference,
        // then the same wrapper is returned; there is no setter, so changes go through the
        // IRtfString itself.
        get
        {
            RequestData(
                Metadata.Meta.Meta.LinkDefinition,
                Metadata.Meta.Meta.IntfAbleToHaveDescription.Description,
                ref _description.InnerValue);
            return _description;
        }
    }

    public string Name =>
        RequestData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfAbleToHaveName.Name, ref _name);

    /// <summary>
    /// Source and Destination are read-only here; SetValue still assigns them when the base
    /// machinery supplies a value by index.
    /// </summary>
    public ILinkDefinitionEnd Source => RequestData(Metadata.Meta.Meta.LinkDefinition.Source, ref _source);

    public ILinkDefinitionEnd Destination => RequestData(Metadata.Meta.Meta.LinkDefinition.Destination, ref _destination);

    public ILinkDefGroup OwnerGroup
    {
        get => RequestData(Metadata.Meta.Meta.LinkDefinition.OwnerGroup, ref _ownerGroup);
        set => SendData(Metadata.Meta.Meta.LinkDefinition.OwnerGroup, ref _ownerGroup, value);
    }

    public string AbsoluteCode => RequestData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode, ref _absoluteCode);

    public IBaseGroup OwnerBaseGroup
    {
        get => RequestData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup);
        set => SendData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup, value);
    }

    /// <summary>
    /// AppointedConcepts, AllAppointedConcepts and EffectiveAppointedConcepts are three separate
    /// cached collections, each keyed by its own descriptor.
    /// </summary>
    public IApiReadOnlyCollection<IAppointedConcept> AppointedConcepts =>
        EnsureManagedCollection<IAppointedConcept>(Metadata.Meta.Meta.IntfConceptAppointer.AppointedConcepts, ref _appointedConcepts);

    public IApiReadOnlyCollection<IAppointedConcept> AllAppointedConcepts =>
        EnsureManagedCollection<IAppointedConcept>(Metadata.Meta.Meta.IntfConceptAppointer.AllAppointedConcepts, ref _allAppointedConcepts);

    public IApiReadOnlyCollection<IAppointedConcept> EffectiveAppointedConcepts =>
        EnsureManagedCollection<IAppointedConcept>(Metadata.Meta.Meta.IntfConceptAppointer.EffectiveAppointedConcepts, ref _effectiveAppointedConcepts);

    /// <summary>
    /// Declared nullable, so a link definition may have no super appointer.
    /// </summary>
    public IConceptAppointer? SuperAppointer => RequestData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfConceptAppointer.SuperAppointer, ref _superAppointer);

    public IApiReadOnlyCollection<IConceptAppointer> SubAppointers =>
        EnsureManagedCollection<IConceptAppointer>(Metadata.Meta.Meta.IntfConceptAppointer.SubAppointers, ref _subAppointers);

    public bool IsReverseOrder
    {
        get => RequestData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder);
        set => SendData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder, value);
    }

    public IApiReadOnlyCollection<IConcept> Concepts =>
        EnsureManagedCollection<IConcept>(Metadata.Meta.Meta.IntfConceptAppointer.Concepts, ref _concepts);

    public IApiReadOnlyCollection<IComparingConditionDefinition> ComparingConditionDefinitions =>
        EnsureManagedCollection<IComparingConditionDefinition>(Metadata.Meta.Meta.LinkDefinition.ComparingConditionDefinitions, ref _comparingConditionDefinitions);

    public CompatibilityDirection CompatibilityDirection
    {
        get => RequestData(Metadata.Meta.Meta.LinkDefinition.CompatibilityDirection, ref _compatibilityDirection);
        set => SendData(Metadata.Meta.Meta.LinkDefinition.CompatibilityDirection, ref _compatibilityDirection, value);
    }

    public Guid Id => RequestData(Metadata.Meta.Meta.LinkDefinition, Metadata.Meta.Meta.IntfAbleToHaveId.Id, ref _id);

    /// <summary>
    /// Add and remove by concept run remotely; the returned appointed concept or flag comes
    /// straight from ProxyClient.Execute.
    /// </summary>
    public IAppointedConcept AddAppointedConcept(IConcept concept) =>
        ProxyClient.Execute<IAppointedConcept, ILinkDefinition>(this, Metadata.Meta.Meta.IntfConceptAppointer.AddAppointedConceptByConcept, concept);

    public bool RemoveAppointedConcept(IConcept concept) =>
        ProxyClient.Execute<bool, ILinkDefinition>(this, Metadata.Meta.Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept, concept);

    public bool RemoveConceptAndItsOwnRealizations(IConcept concept) =>
        ProxyClient.Execute<bool, ILinkDefinition>(this, Metadata.Meta.Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept, concept);

    /// <summary>
    /// Deletion is handed to the base class.
    /// </summary>
    public void Delete() => DeleteThis();

    /// <summary>
    /// CanMoveTo below asks the same question remotely without moving, so callers can check a
    /// target group before calling this.
    /// </summary>
    public void MoveTo(ILinkDefGroup destinationLinkDefGroup) =>
        ProxyClient.Execute<ILinkDefinition>(this, Metadata.Meta.Meta.LinkDefinition.MoveToByDestinationLinkDefGroup, destinationLinkDefGroup);

    /// <summary>
    /// Arguments are passed in the order name, code, isMandatory, matching the descriptor's name.
    /// </summary>
    public IComparingConditionDefinition CreateComparingConditionDefinition(string name, string code, bool isMandatory) =>
        ProxyClient.Execute<IComparingConditionDefinition, ILinkDefinition>(
            this,
            Metadata.Meta.Meta.LinkDefinition.CreateComparingConditionDefinitionByNameAndCodeAndIsMandatory,
            name,
            code,
            isMandatory);

    public IAppointedConcept GetAppointedConcept(IConcept concept) =>
        ProxyClient.Execute<IAppointedConcept, ILinkDefinition>(
            this,
            Metadata.Meta.Meta.IntfConceptAppointer.GetAppointedConceptByConcept,
            concept);

    public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept) =>
        ProxyClient.Execute<IOverlappedAppointedConcept, ILinkDefinition>(
            this,
            Metadata.Meta.Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept,
            appointedConcept);

    public bool CanMoveTo(ILinkDefGroup destinationLinkDefGroup) =>
        ProxyClient.Execute<bool, ILinkDefinition>(
            this,
            Metadata.Meta.Meta.LinkDefinition.CanMoveToByDestinationLinkDefGroup,
            destinationLinkDefGroup);

    /// <summary>
    /// The base class gets the first chance, so any index it owns never reaches the checks below;
    /// after that the first descriptor whose Match accepts the index wins, and false means no
    /// member of this type uses that index.
    /// </summary>
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value))
            return true;

        if (Metadata.Meta.Meta.LinkDefinition.Direction.Match(index))
        {
            // Value-type members use the null-forgiving operator; a null here would fail when
            // unboxed rather than be stored.
            _direction = (LinkDefinitionDirection)value!;
            return true;
        }

        if (Metadata.Meta.Meta.LinkDefinition.UseForFiltering.Match(index))
        {
            _useForFiltering = (bool)value!;
            return true;
        }

        if (Metadata.Meta.Meta.IntfCodeableApiObject.Code.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            _code = (string?)value;
            return true;
        }

        if (Metadata.Meta.Meta.IntfAbleToHaveDescription.Description.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            // Only the inner text is replaced, keeping the wrapper instance that Description hands
            // out.
            _description.InnerValue = (string?)value;
            return true;
        }

        if (Metadata.Meta.Meta.IntfAbleToHaveName.Name.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            _name = (string?)value;
            return true;
        }

        // Reference members accept null, which clears the field.
        if (Metadata.Meta.Meta.LinkDefinition.Source.Match(index))
        {
            _source = (ILinkDefinitionEnd?)value;
            return true;
        }

        if (Metadata.Meta.Meta.LinkDefinition.Destination.Match(index))
        {
            _destination = (ILinkDefinitionEnd?)value;
            return true;
        }

        if (Metadata.Meta.Meta.LinkDefinition.OwnerGroup.Match(index))
        {
            _ownerGroup = (ILinkDefGroup?)value;
            return true;
        }

        if (Metadata.Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            _absoluteCode = (string?)value;
            return true;
        }
        
        if (Metadata.Meta.Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            _ownerBaseGroup = (IBaseGroup?)value;
            return true;
        }
        
        if (Metadata.Meta.Meta.IntfConceptAppointer.SuperAppointer.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            _superAppointer = (IConceptAppointer?)value;
            return true;
        }

        if (Metadata.Meta.Meta.IntfConceptAppointer.IsReverseOrder.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            _isReverseOrder = (bool)value!;
            return true;
        }

        if (Metadata.Meta.Meta.LinkDefinition.CompatibilityDirection.Match(index))
        {
            // The value is unboxed as int and converted, matching GetValue, which writes this
            // member as an int.
            _compatibilityDirection = (CompatibilityDirection)(int)value!;
            return true;
        }

        if (Metadata.Meta.Meta.IntfAbleToHaveId.Id.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            _id = (Guid)value!;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Covers fewer members than SetValue: name, source, destination, absolute code, super
    /// appointer and id have no branch and fall through to false.
    /// </summary>
    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Metadata.Meta.Meta.LinkDefinition.Direction.Match(index))
        {
            // Enum members are written out as int, for example a direction is reported by its
            // underlying number, not as the enum type.
            value = (int)_direction;
            return true;
        }

        if (Metadata.Meta.Meta.LinkDefinition.UseForFiltering.Match(index))
        {
            value = _useForFiltering;
            return true;
        }

        if (Metadata.Meta.Meta.IntfCodeableApiObject.Code.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            value = _code;
            return true;
        }

        if (Metadata.Meta.Meta.IntfAbleToHaveDescription.Description.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            value = _description.InnerValue;
            return true;
        }

        if (Metadata.Meta.Meta.LinkDefinition.OwnerGroup.Match(index))
        {
            // Reference fields go through GetStrongApiEntity instead of being returned as the raw
            // field value.
            value = GetStrongApiEntity(_ownerGroup);
            return true;
        }
        
        if (Metadata.Meta.Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            value = GetStrongApiEntity(_ownerBaseGroup);
            return true;
        }
        
        if (Metadata.Meta.Meta.IntfConceptAppointer.IsReverseOrder.Match(Metadata.Meta.Meta.LinkDefinition, index))
        {
            value = _isReverseOrder;
            return true;
        }

        if (Metadata.Meta.Meta.LinkDefinition.CompatibilityDirection.Match(index))
        {
            // Written as int, the same form SetValue unboxes for this member.
            value = (int)_compatibilityDirection;
            return true;
        }

        // False tells the caller that neither the base class nor this type handles the index.
        return false;
    }
}

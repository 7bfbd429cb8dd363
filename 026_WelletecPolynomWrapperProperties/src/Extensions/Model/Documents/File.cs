/*
 * A model object for a stored file wraps an IFileData record and exposes its name, body, size,
 * dates and description as members that are computed on first read and recalculated through
 * publisher subscriptions. Body and Size come from the linked inner file, while the creation date,
 * modification date and description are read from and written to conceptual properties of the
 * built-in file concept. Most property-owner and contract operations are forwarded to a behavior
 * object made in the constructor. Changes to property values of the built-in concepts are copied
 * back into the record through OnPropertyValueChanged, and writing Body swaps the inner file,
 * stamps the modification date and may delete the old inner file. Access rights come from the
 * files owner, and CalculateRight resets the subscription to that owner each time it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

/// <summary>
/// Файл
/// </summary>
public class File : ModelObject, IFile
{
    #region Fields

    /// <summary>
    /// Cached member behind IsEmpty, created by IsEmptyMember on first access and reused
    /// afterwards.
    /// </summary>
    private ICalculatedMember<bool> _isEmptyMember;
    /// <summary>
    /// Made once in the constructor; GetDefaultLocation is forwarded to it.
    /// </summary>
    private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
    /// <summary>
    /// Made once in the constructor; the contract, property value and protection members below
    /// forward to it.
    /// </summary>
    private readonly IPropertyValueOwnerBehavior _propertyValueOwnerBehavior;
    private readonly IPropertiesModelRegistry _registry;
    /// <summary>
    /// Handler for right changes, created by the first ResubscribeForRightMustBeChanged call and
    /// reused; each later call only replaces its publisher list.
    /// </summary>
    private MemberEventHandler _subscriber;
    
    /// <summary>
    /// Each of these stays null until its property is first read, so constructing a File creates no
    /// calculated members.
    /// </summary>
    private ICalculatedMember<byte[]> _bodyMember;
    private ICalculatedMember<DateTime> _creationDateMember;
    private ICalculatedMember<DateTime> _modificationDateMember;
    private ICalculatedMember<string> _descriptionMember;
    private ICalculatedMember<int> _sizeMember;

    /// <summary>
    /// Held through a WeakReference and passed by ref to EnsureCalculatedCollectionMember, so that
    /// method can read and replace the stored reference.
    /// </summary>
    private WeakReference<ICalculatedCollectionMember<IConcept>> _autoAppointedConceptsMember;
    /// <summary>
    /// Created only while FilesOwner is an ISecuritableElement, then kept for the life of this
    /// object.
    /// </summary>
    private IElementSecurity? _elementSecurity;
    /// <summary>
    /// Stored the same way as _autoAppointedConceptsMember and passed by ref to
    /// EnsureCalculatedCollectionMember from Scopes.
    /// </summary>
    private WeakReference<ICalculatedCollectionMember<IOwnerScope>> _scopesMember;

    #endregion

    #region Constructors

    /// <summary>
    /// The registry is stored before the behaviors are made because both factories are reached
    /// through it; each behavior is handed this object so it can call back into the file.
    /// </summary>
    public File(IFileData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
        _propertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnerBehavior(this);
        _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Shortcut to the factory that builds the calculated members below.
    /// </summary>
    private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

    #region ILocateableApiObject

    /// <summary>
    /// Static location identifiers for this class, used as a pair with the run-time class of
    /// FileData.
    /// </summary>
    public static string LocationClassId => "FileData";
    public static IRunTimeClass LocationDataRunTimeClass => FileData.RunTimeClass();

    #endregion

    #region Расчетные свойства

    /// <summary>
    /// Each read builds a new conceptual property through CreateFileConceptualProperty; nothing is
    /// cached, so every derive and reverse-derive call gets a fresh object.
    /// </summary>
    private IConceptualProperty NameProperty => CreateFileConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.NamePropDef);

    private IConceptualProperty DescriptionProperty => CreateFileConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.DescriptionPropDef);

    private IConceptualProperty DateOfCreatingProperty => CreateFileConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.DateOfCreationPropDef);

    private IConceptualProperty DateOfLastChangeProperty => CreateFileConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.DateOfLastChangePropDef);

    #endregion

    #region Встроенные концепты

    /// <summary>
    /// The built-in file concept, used as the contract for the Size property value written by the
    /// InnerFile setter.
    /// </summary>
    private IConcept FileConcept => _registry.ConceptsPackageRegistry.FileConcept;

    #endregion

    #endregion

    #region IFileData

    /// <summary>
    /// Hides the base Data with a cast; the constructor passes an IFileData to the base, so the
    /// cast holds for the data given there.
    /// </summary>
    public new IFileData Data => (IFileData)base.Data;

    /// <summary>
    /// Reads go straight to the data record; writes store the value first and then push it to the
    /// Name conceptual property.
    /// </summary>
    public string? Name
    {
        get => Data.Name;
        set
        {
            // The old and new values are compared after the write, so setting "a" when the name is
            // already "a" assigns nothing to the property.
            var oldName = Name;
            SetNameDirect(value);

            // OnPropertyValueChanged uses SetNameDirect rather than this setter, so a name that
            // arrives from the property is not assigned back to it.
            var newName = Name;
            if (oldName != newName)
                NameProperty.Assign(new StringPropertyValueProxy(newName, _registry.CommonModelRegistry));
        }
    }

    /// <summary>
    /// Explicit interface member returning the same record as Data.
    /// </summary>
    IPropertyValueOwnerData IPropertyOwner.Data => Data;

    /// <summary>
    /// Hash lives in the owner behavior; ProcessMemberChangedEvent raises a Hash change when the
    /// record's Hash changes.
    /// </summary>
    public int Hash
    {
        get => _propertyValueOwnerBehavior.Hash;
        set => _propertyValueOwnerBehavior.Hash = value;
    }

    /// <summary>
    /// Reads derive the body from the inner file, SubscribeBody supplies the publishers that
    /// trigger recalculation, and writes go through ReverseDeriveBody.
    /// </summary>
    private ICalculatedMember<byte[]> BodyMember => _bodyMember ??= MembersFactory.CreateCalculatedMember(this,
        DeriveBody, nameof(Body), SubscribeBody, ReverseDeriveBody);

    public byte[]? Body
    {
        get => BodyMember.Value;
        set => BodyMember.Value = value;
    }

    /// <summary>
    /// Built without a subscribe function; reads come from the creation date property and writes go
    /// to it.
    /// </summary>
    private ICalculatedMember<DateTime> CreationDateMember => _creationDateMember ??= MembersFactory.CreateCalculatedMember(this,
        DeriveCreationDate, nameof(CreationDate), setValueFunc: ReverseDeriveCreationDate);

    public DateTime CreationDate
    {
        get => CreationDateMember.Value;
        set => CreationDateMember.Value = value;
    }

    /// <summary>
    /// Like CreationDateMember, but backed by the last-change date property.
    /// </summary>
    private ICalculatedMember<DateTime> ModificationDateMember => _modificationDateMember ??= MembersFactory.CreateCalculatedMember(this,
        DeriveModificationDate, nameof(ModificationDate), setValueFunc: ReverseDeriveModificationDate);

    public DateTime ModificationDate
    {
        get => ModificationDateMember.Value;
        set => ModificationDateMember.Value = value;
    }

    /// <summary>
    /// Reads and writes go through the description property as RTF values.
    /// </summary>
    private ICalculatedMember<string?> DescriptionMember => _descriptionMember ??= MembersFactory.CreateCalculatedMember(this,
        DeriveDescription, nameof(Description), setValueFunc: ReverseDeriveDescription);

    public string? Description
    {
        get => DescriptionMember.Value;
        set => DescriptionMember.Value = value;
    }

    /// <summary>
    /// Built without a set function, so Size is read-only and follows the inner file through
    /// SubscribeSize.
    /// </summary>
    private ICalculatedMember<int> SizeMember => _sizeMember ??= MembersFactory.CreateCalculatedMember(this,
        DeriveSize, nameof(Size), SubscribeSize);

    public int Size => SizeMember.Value;

    private ICalculatedMember<bool> IsEmptyMember => _isEmptyMember ??= _registry.CommonModelRegistry.MembersFactory.CreateCalculatedMember(this,
        DeriveIsEmpty, nameof(IsEmpty), SubscribeIsEmpty);

    public bool IsEmpty => IsEmptyMember.Value;

    /// <summary>
    /// A file with no inner file has Size 0 from DeriveSize, so it counts as empty.
    /// </summary>
    private bool DeriveIsEmpty()
    {
        return Size == 0;
    }

    /// <summary>
    /// The only publisher is this object's Size, so IsEmpty is recalculated whenever Size changes.
    /// </summary>
    private List<IPublisher> SubscribeIsEmpty()
    {
        return [new MemberProxy(this, nameof(Size))];
    }

    /// <summary>
    /// Writes the record without touching the Name conceptual property.
    /// </summary>
    private void SetNameDirect(string? value)
    {
        Data.Name = value;
    }

    /// <summary>
    /// Unlike Delete, which goes through FilesOwner.DeleteFile, this removes the data record
    /// itself.
    /// </summary>
    public void DirectDelete()
    {
        Data.PrivateDelete();
    }

    #region IPropertyValueOwnerData

    public IModelCollection<IContract> AllContracts => _propertyValueOwnerBehavior.AllContracts;

    public IModelCollection<IContract?> RealizedContract => _propertyValueOwnerBehavior.RealizedContract;

    public IContractRealization EnsureRoleRealizedContract(IContract obj)
    {
        return _propertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);
    }

    public IContractRealization? GetRoleRealizedContract(IContract obj)
    {
        return _propertyValueOwnerBehavior.GetRoleRealizedContract(obj);
    }

    public bool RemoveRoleRealizedContract(IContract obj)
    {
        return _propertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);
    }

    public IModelCollection<IContract?> RealizedContracts => _propertyValueOwnerBehavior.RealizedContracts;

    #endregion

    #region ICustomProperyValueOwnerData

    /// <summary>
    /// Calculated collection built from DeriveAutoAppointedConcepts, with no subscribe function
    /// passed.
    /// </summary>
    public IModelCollection<IConcept> AutoAppointedConcepts =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _autoAppointedConceptsMember, this, DeriveAutoAppointedConcepts).Collection;

    /// <summary>
    /// Gives the highest independent concepts among the built-in file concepts.
    /// </summary>
    private IEnumerable<IConcept> DeriveAutoAppointedConcepts()
    {
        return _registry.ConceptsPackageRegistry.GetHighIndependentConcepts(BuiltInConcepts());
    }

    /// <summary>
    /// No formulas are appointed automatically; an empty collection is returned.
    /// </summary>
    public IModelCollection<IAppointedFormula> AutoAppointedFormulas => GetEmptyCollection<IAppointedFormula>();

    public IModelCollection<IContractRealization> ContractRealization => _propertyValueOwnerBehavior.ContractRealization;

    public IModelCollection<IContractPropertySource> ContractPropertySource => _propertyValueOwnerBehavior.ContractPropertySource;

    public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj)
    {
        return _propertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);
    }

    public IContractPropValue? GetRoleContractPropertySource(IContractPropertySource obj)
    {
        return _propertyValueOwnerBehavior.GetRoleContractPropertySource(obj);
    }

    public bool RemoveRoleContractPropertySource(IContractPropertySource obj)
    {
        return _propertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);
    }

    public IModelCollection<IContractPropValue> ContractPropValueData => _propertyValueOwnerBehavior.ContractPropValueData;

    public IModelCollection<IContractPropertySource> DirectFormulaSource => _propertyValueOwnerBehavior.DirectFormulaSource;

    public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj)
    {
        return _propertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);
    }

    public IOwnerFormula? GetRoleDirectFormulaSource(IContractPropertySource obj)
    {
        return _propertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);
    }

    public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj)
    {
        return _propertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);
    }

    public IModelCollection<IDirectPropValue> DirectPropValueData => _propertyValueOwnerBehavior.DirectPropValueData;

    /// <summary>
    /// The getter builds a model object from the record's owner on each read; a result that is not
    /// an IFilesOwner makes the cast throw InvalidCastException.
    /// </summary>
    public IFilesOwner? FilesOwner
    {
        get
        {
            var owner = (IFilesOwner?)_registry.DocumentsPackageRegistry.ModelObjectsFactory.Create(Data.FilesOwner);
            return owner;
        }
        // Setting null clears the owner link in the record.
        set => Data.FilesOwner = value?.Data;
    }

    /// <summary>
    /// Null whenever the owner is not securitable; otherwise the cached security object is returned
    /// or created.
    /// </summary>
    public IElementSecurity? ElementSecurity => FilesOwner is ISecuritableElement
        ? _elementSecurity ??= _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateElementSecurity(this)
        : null;

    public IModelCollection<IConcept> InheritedConcepts => _propertyValueOwnerBehavior.InheritedConcepts;

    /// <summary>
    /// The getter wraps the record's inner file link on each read; the setter stores the link and
    /// then rewrites the Size property of the file concept.
    /// </summary>
    public IInnerFile? InnerFile
    {
        get => _registry.DocumentsPackageRegistry.ModelObjectsFactory.CreateInnerFile(Data.InnerFile);
        set
        {
            Data.InnerFile = value?.Data;
            // The int Size is wrapped as a double value, so a Size of 1024 is stored as 1024.0.
            AssignPropertyValue(_registry.PropertyDefinitionsPackageRegistry.SizePropDef, FileConcept,
                new DoublePropertyValueProxy(Size, _registry.CommonModelRegistry));
        }
    }

    public IModelCollection<IOwnerFormula> OwnerFormulaData => _propertyValueOwnerBehavior.OwnerFormulaData;

    public IModelCollection<IPropertyDefinition> PropDef => _propertyValueOwnerBehavior.PropDef;

    public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj)
    {
        return _propertyValueOwnerBehavior.EnsureRolePropDef(obj);
    }

    public IDirectPropValue? GetRolePropDef(IPropertyDefinition obj)
    {
        return _propertyValueOwnerBehavior.GetRolePropDef(obj);
    }

    public bool RemoveRolePropDef(IPropertyDefinition obj)
    {
        return _propertyValueOwnerBehavior.RemoveRolePropDef(obj);
    }

    public IPropertyValue? AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract? contract, IPropertyValueProxy? proxy)
    {
        return _propertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);
    }

    public IModelCollection<IPropertyImplementation> PropertyImplementationData => _propertyValueOwnerBehavior.PropertyImplementationData;

    public IModelCollection<IPropertyQualifier> PropertyQualifier => _propertyValueOwnerBehavior.PropertyQualifier;

    public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj)
    {
        return _propertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);
    }

    public IPropertyImplementation? GetRolePropertyQualifier(IPropertyQualifier obj)
    {
        return _propertyValueOwnerBehavior.GetRolePropertyQualifier(obj);
    }

    public bool RemoveRolePropertyQualifier(IPropertyQualifier obj)
    {
        return _propertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);
    }

    public IOwnerProperties GetOwnerProperties(bool ignoreEvents)
    {
        return _propertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);
    }

    public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents)
    {
        return _propertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);
    }

    public IPropertyValue? GetPropertyValue(string propDefCode)
    {
        return _propertyValueOwnerBehavior.GetPropertyValue(propDefCode);
    }

    public IProperty? GetProperty(string propDefCode, IContract? contract, bool ignoreEvents)
    {
        return _propertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);
    }

    public IProperty? GetProperty(IPropertyQualifier qualifier, bool ignoreEvents)
    {
        return _propertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);
    }

    public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options)
    {
        return _propertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);
    }

    #endregion

    #region IDocumentObject

    /// <summary>
    /// The scopes mirror the owner's scope collection, which is both the source and the only
    /// publisher.
    /// </summary>
    public IModelCollection<IOwnerScope> Scopes => MembersFactory.EnsureCalculatedCollectionMember(
        ref _scopesMember, this, DeriveScopes, SubscribeScopes).Collection;

    #endregion

    #region IPropertyValueOwner

    /// <summary>
    /// Forwarded to the owner behavior like the other property members.
    /// </summary>
    public List<IProperty> Properties => _propertyValueOwnerBehavior.Properties;

    /// <summary>
    /// Runs before deletion: the inner file is deleted only when exactly one file refers to it; an
    /// inner file shared by two files is kept.
    /// </summary>
    public void PrepareDelete()
    {
        if (InnerFile != null && InnerFile.Files.Count == 1)
            ((IDeleteable)InnerFile).Delete();
        // The owner is registered as modified because it loses this file.
        _registry.RegisterAutoModifiedObject(FilesOwner);
    }

    #endregion

    #endregion

    #region Наблюдаемые обозначения

    /// <summary>
    /// Files have no tile image property.
    /// </summary>
    public IProperty? TileImage => null;

    #endregion

    #region Operations

    /// <summary>
    /// The contract operations below forward to the owner behavior with their arguments unchanged.
    /// </summary>
    public IContractRealization RealizeContract(IContract contract)
    {
        return _propertyValueOwnerBehavior.RealizeContract(contract);
    }

    public bool CanRealizeContract(IContract contract)
    {
        return _propertyValueOwnerBehavior.CanRealizeContract(contract);
    }

    public bool CanDerealizeContract(IContract contract)
    {
        return _propertyValueOwnerBehavior.CanDerealizeContract(contract);
    }

    #endregion

    #region ICustomPropertyValueOwnerData

    ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;

    /// <summary>
    /// Only changes on the built-in file concepts are copied back into the file's own members;
    /// changes on any other contract are ignored.
    /// </summary>
    public void OnPropertyValueChanged(IPropertyValue? oldPropertyValue, IPropertyValue? newPropertyValue, IContract concept, IPropertyDefinition propDef)
    {
        if (BuiltInConcepts().Contains(concept))
        {
            // Значение свойства "Наименование" встроенного концепта "Файл" стало внешним
            if (propDef == _registry.PropertyDefinitionsPackageRegistry.NamePropDef)
            {
                // SetNameDirect avoids the Name setter, which would assign the value back to the
                // property; a value that is not a string property value makes the cast throw.
                SetNameDirect(((IStringPropertyValue?)newPropertyValue)?.Value);
            }
            // Значение свойства "Описание" встроенного концепта "Файл" стало внешним
            else if (propDef == _registry.PropertyDefinitionsPackageRegistry.DescriptionPropDef)
            {
                // The `as` cast turns a value that is not an RTF value into a null description.
                Description = (newPropertyValue as IRtfPropertyValue)?.Value;
            }
            // Значение свойства "Дата создания" встроенного концепта "Файл" стало внешним
            else if (propDef == _registry.PropertyDefinitionsPackageRegistry.DateOfCreationPropDef)
            {
                // A null new value leaves the date member unassigned rather than writing
                // DateTime.MinValue.
                if (newPropertyValue != null)
                    CreationDate = ((IDateTimePropertyValue)newPropertyValue).Value;
            }
            // Значение свойства "Дата изменения" встроенного концепта "Файл" стало внешним
            else if (propDef == _registry.PropertyDefinitionsPackageRegistry.DateOfLastChangePropDef)
            {
                // Same handling as the creation date: null is skipped and other values are cast to
                // a date value.
                if (newPropertyValue != null)
                    ModificationDate = ((IDateTimePropertyValue)newPropertyValue).Value;
            }
        }
    }

    public bool DerealizeContract(IContract contract)
    {
        return _propertyValueOwnerBehavior.DerealizeContract(contract);
    }

    public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default)
    {
        return _propertyValueOwnerBehavior.GetProperties(options);
    }

    /// <summary>
    /// Plain flag stored on this object; nothing in this class reads it.
    /// </summary>
    public bool Prefetched { get; set; }

    /// <summary>
    /// The protection and cloning members below forward to the owner behavior.
    /// </summary>
    public void SetProtection(byte protection)
    {
        _propertyValueOwnerBehavior.SetProtection(protection);
    }

    public bool TryGetProtection(out byte protection)
    {
        return _propertyValueOwnerBehavior.TryGetProtection(out protection);
    }

    /// <summary>
    /// A null appointer is passed on to the behavior as given.
    /// </summary>
    public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null)
    {
        return _propertyValueOwnerBehavior.GetAllContracts(conceptAppointer);
    }

    public void ClonePropertyValue(IConceptPropertySource conceptPropertySource)
    {
        _propertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);
    }

    public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier)
    {
        return _propertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);
    }

    public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null)
    {
        _propertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, measureUnit, contractRealization);
    }

    public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit)
    {
        return _propertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);
    }

    public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource)
    {
        return _propertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);
    }

    public void ClonePropertyValues(IContract contract)
    {
        _propertyValueOwnerBehavior.ClonePropertyValues(contract);
    }

    public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization contractRealization = null)
    {
        _propertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);
    }

    public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier)
    {
        return _propertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);
    }

    public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner,
        IPropertyQualifier clonedPropertyQualifier)
    {
        return _propertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);
    }

    public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner)
    {
        _propertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);
    }

    public void CopyPropertyValues(IPropertyOwner dstOwner)
    {
        _propertyValueOwnerBehavior.CopyPropertyValues(dstOwner);
    }

    public void AddDynamicProperty(IContractPropertySource contractPropertySource)
    {
        _propertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);
    }

    /// <summary>
    /// Forwards to the behavior's GetManualContractRealization, not to a method of the same name.
    /// </summary>
    public IContractRealization? GetContractRealization(IContract contract)
    {
        return _propertyValueOwnerBehavior.GetManualContractRealization(contract);
    }

    public byte GetProtection()
    {
        return _propertyValueOwnerBehavior.GetProtection();
    }

    public ISet<IContract> GetRealizedContracts()
    {
        return _propertyValueOwnerBehavior.GetRealizedContracts();
    }

    public void StaticDeleteLinked(IContractPropertySource conceptPropertySource)
    {
        _propertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);
    }

    public bool Realizes(IContract contract)
    {
        return _propertyValueOwnerBehavior.Realizes(contract);
    }

    public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit, IContractRealization contractRealization)
    {
        return _propertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);
    }

    public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts()
    {
        return _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();
    }

    #endregion

    #region Security

    /// <summary>
    /// The current right is read from the data record; OnRightMustBeUpdated resets it there.
    /// </summary>
    public Right Right => Data.Right;

    /// <summary>
    /// Null when the owner is missing or not securitable.
    /// </summary>
    public IGroupWithSecurity? GroupWithSecurity => (FilesOwner as ISecuritableElement)?.GroupWithSecurity;

    /// <summary>
    /// The owner is the parent only if it is an ISecuritableElement, otherwise null.
    /// </summary>
    public ISecuritableElement? ParentSecuritableElement => FilesOwner as ISecuritableElement;

    /// <summary>
    /// A file has no child securitable elements, so the collection is always empty.
    /// </summary>
    public IModelCollection<ISecuritableElement> ChildSecuritableElements => GetEmptyCollection<ISecuritableElement>();

    /// <summary>
    /// Without element security, a fixed Right built from (true, true, false) is returned.
    /// </summary>
    public Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource)
    {
        return ElementSecurity?.GetRightForPropertyByContractPropertySource(contractPropertySource) ?? new Right(true, true, false);
    }

    /// <summary>
    /// Without element security, an empty array is returned, so callers subscribe to nothing.
    /// </summary>
    public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource)
    {
        return ElementSecurity?.GetRightByContractPropertySourceChangedEventPublishers(contractPropertySource) ?? Array.Empty<IPublisher>();
    }

    #endregion

    /// <summary>
    /// A new location info object is created on each access.
    /// </summary>
    LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo => new FileLocationableObjectInfo(this);

    public string GetDefaultLocation()
    {
        return _locateableApiObjectBehavior.GetDefaultLocation();
    }

    /// <summary>
    /// Resubscribes first so later changes of the owner or its data trigger OnRightMustBeUpdated,
    /// then uses the owner's right, or the registry default for TypeId when there is no owner.
    /// </summary>
    public Right? CalculateRight()
    {
        ResubscribeForRightMustBeChanged();
        return FilesOwner == null
            ? _registry.GetDefaultRightForClass(TypeId)
            : FilesOwner.Data.Right;
    }

    /// <summary>
    /// Deletion is routed through the owner's DeleteFile rather than done here.
    /// </summary>
    public void Delete()
    {
        FilesOwner.DeleteFile(this);
    }

    #region Threading

    /// <summary>
    /// After the base work, only Body, Size and IsEmpty subscribe to their publishers; the date and
    /// description members are not subscribed here.
    /// </summary>
    public override void SignAllDerived()
    {
        base.SignAllDerived();
        BodyMember.SubscribeValue();
        SizeMember.SubscribeValue();
        IsEmptyMember.SubscribeValue();
    }

    #endregion

    #region Расчетные реквизиты

    /// <summary>
    /// Null when no inner file is linked.
    /// </summary>
    private byte[]? DeriveBody()
    {
        return InnerFile?.Body;
    }

    /// <summary>
    /// An empty creation date property gives DateTime.MinValue.
    /// </summary>
    private DateTime DeriveCreationDate()
    {
        return ((IDateTimePropertyValue?)DateOfCreatingProperty.Value)?.Value ?? DateTime.MinValue;
    }

    private DateTime DeriveModificationDate()
    {
        return ((IDateTimePropertyValue?)DateOfLastChangeProperty.Value)?.Value ?? DateTime.MinValue;
    }

    /// <summary>
    /// A value that is not an RTF value makes the cast throw; an empty property gives null.
    /// </summary>
    private string? DeriveDescription()
    {
        return ((IRtfPropertyValue?)DescriptionProperty.Value)?.Value;
    }

    /// <summary>
    /// Reads the scopes of the owner.
    /// </summary>
    private IEnumerable<IOwnerScope> DeriveScopes()
    {
        return FilesOwner.Scopes;
    }

    /// <summary>
    /// Gives 0 when no inner file is linked, which makes IsEmpty true.
    /// </summary>
    private int DeriveSize()
    {
        return InnerFile?.Size ?? 0;
    }

    /// <summary>
    /// Replace does all the work; this returns false, while the other reverse derivations return
    /// true.
    /// </summary>
    private bool ReverseDeriveBody(byte[] value)
    {
        Replace(value);
        return false;
    }

    /// <summary>
    /// The date is wrapped in a proxy and assigned to the creation date property, from which
    /// DeriveCreationDate reads it back.
    /// </summary>
    private bool ReverseDeriveCreationDate(DateTime value)
    {
        var proxy = new DateTimePropertyValueProxy(value, true, _registry.CommonModelRegistry);
        DateOfCreatingProperty.Assign(proxy);
        return true;
    }

    /// <summary>
    /// Same as ReverseDeriveCreationDate but for the last-change date property.
    /// </summary>
    private bool ReverseDeriveModificationDate(DateTime value)
    {
        var proxy = new DateTimePropertyValueProxy(value, true, _registry.CommonModelRegistry);
        DateOfLastChangeProperty.Assign(proxy);
        return true;
    }

    /// <summary>
    /// A null description is wrapped and assigned as given.
    /// </summary>
    private bool ReverseDeriveDescription(string? value)
    {
        var proxy = new RtfPropertyValueProxy(value, _registry.CommonModelRegistry);
        DescriptionProperty.Assign(proxy);
        return true;
    }

    #endregion

    #region Обновление реквизитов модели

    /// <summary>
    /// Maps changes of record members to change notices of the matching model properties; other
    /// names get only the base handling.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string? memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            case nameof(Data.Hash):
                OnPropertyChanged(nameof(Hash));
                break;

            case nameof(Data.Name):
                OnPropertyChanged(nameof(Name));
                break;

            // ParentSecuritableElement is derived from FilesOwner, so both are announced together.
            case nameof(Data.FilesOwner):
                OnPropertyChanged(nameof(FilesOwner));
                OnPropertyChanged(nameof(ParentSecuritableElement));
                break;

            case nameof(Data.InnerFile):
                OnPropertyChanged(nameof(InnerFile));
                break;
        }
    }

    /// <summary>
    /// The InnerFile link is always a publisher, so switching inner files recalculates Body; the
    /// inner file's own Body is added when one exists.
    /// </summary>
    private IList<IPublisher> SubscribeBody()
    {
        var list = new List<IPublisher> {new MemberProxy(this, nameof(InnerFile))};
        if (InnerFile != null)
            list.Add(new MemberProxy(InnerFile, nameof(Body)));
        return list;
    }

    private IPublisher SubscribeScopes()
    {
        return FilesOwner.Scopes;
    }

    /// <summary>
    /// Gets the inner file for the new body from the registry; when the registry returns the inner
    /// file already linked, the method stops before touching the date or the owner.
    /// </summary>
    private void Replace(byte[]? body)
    {
        var oldInnerFile = InnerFile;
        var newInnerFile = _registry.DocumentsPackageRegistry.EnsureInnerFile(body);
        if (InnerFile == newInnerFile) return;
        // The InnerFile setter also rewrites the Size property of the file concept.
        InnerFile = newInnerFile;

        // The modification date is stamped with local time from DateTime.Now.
        ModificationDate = DateTime.Now;
        // The old inner file is deleted once no file refers to it; a write-denied error is
        // swallowed, so the old one then stays and the replacement still stands.
        if (oldInnerFile != null && !oldInnerFile.Files.Any())
        {
            try
            {
                oldInnerFile.Delete();
            }
            catch (AccessWriteDeniedException)
            {
            }
        }
        // The owner is registered as modified after the swap.
        _registry.RegisterAutoModifiedObject(FilesOwner);
    }

    /// <summary>
    /// Same publishers as SubscribeBody, but on the inner file's Size.
    /// </summary>
    private IList<IPublisher> SubscribeSize()
    {
        var list = new List<IPublisher> {new MemberProxy(this, nameof(InnerFile))};
        if (InnerFile != null)
        {
            list.Add(new MemberProxy(InnerFile, nameof(Size)));
        }
        return list;
    }

    #endregion

    #region Private Operations

    /// <summary>
    /// Ties the property to this object and the built-in file concept, using the DefaultNoEvents
    /// options.
    /// </summary>
    private IConceptualProperty CreateFileConceptualProperty(IPropertyDefinition propertyDefinition)
    {
        return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateConceptualProperty(
            this, FileConcept, propertyDefinition,
            OwnerPropertyOptions.DefaultNoEvents);
    }

    /// <summary>
    /// The list of built-in concepts for files, used to filter property changes and to derive
    /// auto-appointed concepts.
    /// </summary>
    private IList<IConcept> BuiltInConcepts()
    {
        return _registry.ConceptsPackageRegistry.GetFileBuiltinConcepts();
    }

    /// <summary>
    /// The handler is created once with high priority; its publishers are replaced on every call
    /// with the current owner's data, when there is an owner, and this object's FilesOwner link.
    /// </summary>
    private void ResubscribeForRightMustBeChanged()
    {
        _subscriber ??= new MemberEventHandler(SubscriptionsManager,
            new SubscriptionInfo(SubscriptionPriority.High), OnRightMustBeUpdated);
        var publishers = new List<IPublisher>();
        if (FilesOwner != null)
            publishers.Add(FilesOwner.Data);
        // Watching the FilesOwner link means a change of owner also triggers a right update; the
        // new owner's data is watched only after the next CalculateRight.
        publishers.Add(new MemberProxy(this, nameof(FilesOwner)));
        _subscriber.SetPublishers(publishers);
    }

    /// <summary>
    /// The old right must be read before ResetRight, and the new one after it, so the change notice
    /// carries both values.
    /// </summary>
    private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
    {
        Right oldRight = Data.Right, newRight;
        Data.ResetRight();
        newRight = Data.Right;
        Data.NotifyRightChangedEvent(oldRight, newRight);
    }

    #endregion

    #region IAbleToHaveId

    /// <summary>
    /// The identifier is stored in the data record.
    /// </summary>
    public Guid Id { get => Data.Id; set => Data.Id = value; }

    #endregion
}

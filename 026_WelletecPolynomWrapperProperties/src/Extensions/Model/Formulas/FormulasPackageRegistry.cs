/*
 * Serves as the entry point for creating and finding formula model objects: catalogs, groups,
 * formulas, parameters and appointers. Each creation method builds an attribute dictionary keyed
 * by data member names, has the core object manager create the data object from it, and wraps the
 * result through the package factory. Lookups by Guid go through GetAbleToHaveIdObject, limited to
 * the matching runtime classes. Lookups by data object simply wrap the data. Init must supply the
 * properties registry before GetFormulaByCode is used, because that lookup reads string attributes
 * through it.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;
public class FormulasPackageRegistry : ModelRegistry, IFormulasPackageRegistry
{
    private readonly IMembersFactory _collectionWrappersFactory;
    /// <summary>
    /// Name of the string attribute that GetFormulaByCode searches.
    /// </summary>
    public const string FormulaCodeAttribute = "Formula.Code";
    private IPropertiesModelRegistry _propertiesModelRegistry;
    public FormulasPackageRegistry(IFormulasPackageFactory modelObjectsFactory, IMembersFactory collectionWrappersFactory,
        ICoreObjectManager objectManager) : base(modelObjectsFactory, objectManager)
    {
        _collectionWrappersFactory = collectionWrappersFactory;
        ModelObjectsFactory = modelObjectsFactory;
    }
    public IFormulasPackageFactory ModelObjectsFactory { get; }
    /// <summary>
    /// Wraps the object manager's FormulaCatalogData instance, creating a new wrapper on each
    /// access.
    /// </summary>
    public IFormulaCatalog FormulaCatalog => ModelObjectsFactory.CreateFormulaCatalog(_objectManager.Instance<FormulaCatalogData>());
    private WeakReference<IStoredCollectionMember<IFormula>> _allFormulasMember;
    /// <summary>
    /// Covers every IFormulaData instance the object manager holds, with the member cached behind a
    /// weak reference.
    /// </summary>
    public IModelCollection<IFormula> AllFormulas => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _allFormulasMember, _objectManager.AllInstances<IFormulaData>(), this, "AllFormulas").Collection;
    public void Init(IPropertiesModelRegistry propertiesModelRegistry)
    {
        _propertiesModelRegistry = propertiesModelRegistry;
    }
    public IEvaluationPropertyInfo CreateEvaluationInfo()
    {
        return ModelObjectsFactory.CreateEvaluationInfo();
    }
    public ILinkedPropertyInfo CreateLinkedPropertyInfo()
    {
        return ModelObjectsFactory.CreateLinkedPropertyInfo();
    }
    /// <summary>
    /// The attribute keys are data member names. Once created, the formula's Code is set to the
    /// Guid's string form.
    /// </summary>
    public IFormula CreateFormula(Guid id, CoreObjectStorageType storageType, IFormulaGroup ownerNode, string formulaName)
    {
        var attrs = new Dictionary<string, object>
        {
            { "Id", id },
            { "OwnerNode", ownerNode.Data },
            { "Name", formulaName }
        };
        var formulaData = _objectManager.Create<FormulaData>(storageType, attrs);
        var formula = ModelObjectsFactory.CreateFormula(formulaData);
        formula.Code = id.ToString();
        return formula;
    }
    /// <summary>
    /// The overloads without an id generate one with CombGuidHelper.NewGuid and delegate to the
    /// id-taking version.
    /// </summary>
    public IFormula CreateFormula(CoreObjectStorageType storageType, IFormulaGroup ownerNode, string formulaName)
    {
        return CreateFormula(CombGuidHelper.NewGuid(), storageType, ownerNode, formulaName);
    }
    public IFormula GetFormulaByCode(string code)
    {
        // Returns the owner of the first matching attribute. The result is null when nothing
        // matches or the owner is not an IFormula.
        return _propertiesModelRegistry.CommonModelRegistry.GetStringAttributes(FormulaCodeAttribute, code).FirstOrDefault()?.StringAttributeOwner as IFormula;
    }
    public IFormulaParameter CreateFormulaParameter(Guid id, CoreObjectStorageType storageType, IFormula formula, string name)
    {
        var attrs = new Dictionary<string, object>
        {
            { "Id", id },
            { "OwnerFormula", formula.Data },
            { "Name", name }
        };
        var formulaParameterData = _objectManager.Create<FormulaParameterData>(formula.StorageType, attrs);
        return ModelObjectsFactory.CreateFormulaParameter(formulaParameterData);
    }
    public IFormulaParameter CreateFormulaParameter(CoreObjectStorageType storageType, IFormula formula, string name)
    {
        return CreateFormulaParameter(CombGuidHelper.NewGuid(), storageType, formula, name);
    }
    /// <summary>
    /// All four public node-creation overloads reach the private method below. The catalog
    /// overloads pass a null parent, and the parent overloads pass a null catalog.
    /// </summary>
    public IFormulaGroup CreateFormulaCatalogNode(Guid id, IFormulaCatalog formulaCatalog, string name)
    {
        return CreateFormulaCatalogNode(id, formulaCatalog, null, name);
    }
    public IFormulaGroup CreateFormulaCatalogNode(IFormulaCatalog catalog, string name)
    {
        return CreateFormulaCatalogNode(CombGuidHelper.NewGuid(), catalog, null, name);
    }
    public IFormulaGroup CreateFormulaCatalogNode(Guid id, IFormulaGroup parentNode, string name)
    {
        return CreateFormulaCatalogNode(id, null, parentNode, name);
    }
    public IFormulaGroup CreateFormulaCatalogNode(IFormulaGroup parentNode, string name)
    {
        return CreateFormulaCatalogNode(CombGuidHelper.NewGuid(), null, parentNode, name);
    }
    public void ValidateFormulaProperty(IContractPropertySource contractPropertySource)
    {
        // Throws when the property source is bound through a link definition end.
        if (contractPropertySource.PropertySource.LinkDefinitionEnd != null)
        {
            throw new InvalidOperationException(StringResources.FormulaCannotAssingLinkedPropertyExceptionWithoutParameter);
        }
    }
    public IFormulaCatalog GetFormulaCatalog(Guid id)
    {
        // Yield turns the single runtime class into a one-element sequence, so only
        // FormulaCatalogData objects match.
        return (IFormulaCatalog)GetAbleToHaveIdObject(id, FormulaCatalogData.RunTimeClass().Yield());
    }
    public IFormulaCatalog GetFormulaCatalog(IFormulaCatalogData data)
    {
        return ModelObjectsFactory.CreateFormulaCatalog(data);
    }
    public IFormulaGroup GetFormulaCatalogNode(Guid id)
    {
        return (IFormulaGroup)GetAbleToHaveIdObject(id, FormulaGroupData.RunTimeClass().Yield());
    }
    public IFormulaGroup GetFormulaCatalogNode(IFormulaGroupData data)
    {
        return ModelObjectsFactory.CreateFormulaCatalogNode(data);
    }
    public IFormula GetFormula(Guid id)
    {
        return (IFormula)GetAbleToHaveIdObject(id, FormulaData.RunTimeClass().Yield());
    }
    public IFormula GetFormula(IFormulaData data)
    {
        return ModelObjectsFactory.CreateFormula(data);
    }
    public IFormulaAppointer GetFormulaAppointer(Guid id)
    {
        // The candidate classes are all implementors of the appointer interface, so an object of
        // any implementing class can be returned.
        return (IFormulaAppointer)GetAbleToHaveIdObject(id, IFormulaAppointerDataProxy.RunTimeInterface().Implementors);
    }
    public IFormulaAppointer GetFormulaAppointer(IFormulaAppointerData data)
    {
        // Uses the factory's general Create and casts the result to IFormulaAppointer.
        return (IFormulaAppointer)ModelObjectsFactory.Create(data);
    }
    public IFormulaParameter GetFormulaParameter(Guid id)
    {
        return (IFormulaParameter)GetAbleToHaveIdObject(id, FormulaParameterData.RunTimeClass().Yield());
    }
    public IFormulaParameter GetFormulaParameter(IFormulaParameterData data)
    {
        return ModelObjectsFactory.CreateFormulaParameter(data);
    }
    /// <summary>
    /// The catalog is persistent and uses the fixed AllFormulasId from the deployer's catalog ids.
    /// </summary>
    public IFormulaCatalog CreateFormulaCatalog()
    {
        var attrs = new Dictionary<string, object>
        {
            { "Id", PropertiesModelDeployer.Catalogs.AllFormulasId }
        };
        var formulaCatalogData = _objectManager.Create<FormulaCatalogData>(CoreObjectStorageType.Persistent, attrs);
        return ModelObjectsFactory.CreateFormulaCatalog(formulaCatalogData);
    }
    /// <summary>
    /// A top-level group gets Catalog and WhereRootNode set with a null ParentNode. A child group
    /// gets ParentNode set with null catalog entries. In both cases the group is created as
    /// persistent.
    /// </summary>
    private IFormulaGroup CreateFormulaCatalogNode(Guid id, IFormulaCatalog formulaCatalog, IFormulaGroup parentNode, string name)
    {
        var attrs = new Dictionary<string, object>
        {
            { "Id", id },
            { "Name", name },
            { "Catalog", formulaCatalog?.Data },
            // A top-level group is also its catalog's root node (the catalog's FormulaGroups).
            { "WhereRootNode", formulaCatalog?.Data },
            { "ParentNode", parentNode?.Data }
        };
        var catalogNodeData = (FormulaGroupData)_objectManager.Create(FormulaGroupData.RunTimeClass(),
            CoreObjectStorageType.Persistent, attrs);
        return ModelObjectsFactory.CreateFormulaCatalogNode(catalogNodeData);
    }
}

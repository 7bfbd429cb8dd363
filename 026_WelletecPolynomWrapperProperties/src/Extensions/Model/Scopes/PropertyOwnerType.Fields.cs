using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

/// <summary>
/// Тип владельца свойств
/// </summary>
public struct PropertyOwnerType
{
    #region fields

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="type">Тип</param>
    public PropertyOwnerType(Type type)
    {
        Type = type;
        // Each flag matches only the exact interface type. A derived or implementing type matches
        // none of them and falls to the exception at the end of the chain.
        IsInterface = type == typeof(IPropertyOwner);
        IsElement = type == typeof(IElement);
        IsDocument = type == typeof(IDocument);
        IsFile = type == typeof(IFile);
        IsGroup = type == typeof(IGroup);
        IsViewpoint = type == typeof(IViewpoint);
        IsLinkInstance = type == typeof(ILinkInstance);
        IsTablePropertyRow = type == typeof(ITablePropertyRow);
        IsGroupPropertyOwner = type == typeof(IGroupPropertyOwner);
        IsElementFactoryTableRow = type == typeof(IElementFactoryTableRow);
        IsViewpointFactoryTableRow = type == typeof(IViewpointFactoryTableRow);

        // The order of this chain decides which classifier wins. Exactly one branch runs, because
        // each flag was set by an exact type comparison.
        if (IsInterface)
        {
            // The general owner interface maps to a runtime interface rather than a class. Its
            // implementors therefore cover every concrete owner class.
            Classifier = IPropertyValueOwnerDataProxy.RunTimeInterface();
        }
        else if (IsElement)
        {
            Classifier = ElementData.RunTimeClass();
        }
        else if (IsGroup)
        {
            Classifier = GroupData.RunTimeClass();
        }
        else if (IsDocument)
        {
            Classifier = DocumentData.RunTimeClass();
        }
        else if (IsFile)
        {
            Classifier = FileData.RunTimeClass();
        }
        else if (IsViewpoint)
        {
            Classifier = ViewpointData.RunTimeClass();
        }
        else if (IsLinkInstance)
        {
            Classifier = LinkInstanceData.RunTimeClass();
        }
        else if (IsTablePropertyRow)
        {
            Classifier = TablePropertyRowData.RunTimeClass();
        }
        else if (IsGroupPropertyOwner)
        {
            // A group property owner also reports itself as element and document. Code branching
            // on IsElement or IsDocument will also take those paths for this type.
            IsElement = true;
            IsDocument = true;
            // An interface classifier, so the id set built below gathers all of its implementing
            // classes.
            Classifier = IGroupPropertyOwnerDataProxy.RunTimeInterface();
        }
        else if (IsElementFactoryTableRow)
        {
            Classifier = ElementFactoryTableRowData.RunTimeClass();
        }
        else if (IsViewpointFactoryTableRow)
        {
            Classifier = ViewpointFactoryTableRowData.RunTimeClass();
        }
        else
        {
            // Any type outside this list cannot become a descriptor, so an unsupported owner type
            // fails at construction rather than at filtering.
            throw new ArgumentOutOfRangeException();
        }

        // Collects the short class ids of every implementor. SuitedType is then a set lookup, and
        // duplicate ids collapse.
        _propertyOwnerClassIds = new HashSet<int>();
        foreach (var c in Classifier.Implementors)
        {
            // The cast assumes every implementor is a runtime classifier, and the short id is
            // widened to int to match the SuitedType keys.
            _propertyOwnerClassIds.Add((int)((IRunTimeClassifier)c).ShortClassId);
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Тип
    /// </summary>
    public Type Type { get; }

    /// <summary>
    /// Классификатор
    /// </summary>
    public IRunTimeClassifier Classifier { get; }

    /// <summary>
    /// Признак  типа владельца свойств: IPropertyOwner
    /// </summary>
    public bool IsInterface { get; }

    /// <summary>
    /// Признак  типа владельца свойств: IElement
    /// </summary>
    public bool IsElement { get; }

    /// <summary>
    /// Признак  типа владельца свойств: IDocument
    /// </summary>
    public bool IsDocument { get; }

    /// <summary>
    /// Признак  типа владельца свойств: IFile
    /// </summary>
    public bool IsFile { get; }

    /// <summary>
    /// Признак  типа владельца свойств: IGroup
    /// </summary>
    public bool IsGroup { get; }

    /// <summary>
    /// Признак  типа владельца свойств: IViewpoint
    /// </summary>
    public bool IsViewpoint { get; }

    /// <summary>
    /// Признак  типа владельца свойств: ILinkInstance
    /// </summary>
    public bool IsLinkInstance { get; }

    /// <summary>
    /// Признак типа владельца свойств: ITablePropertyRow
    /// </summary>
    public bool IsTablePropertyRow { get; }
    
    /// <summary>
    /// Признак типа владельца свойств: IGroupPropertyOwner
    /// </summary>
    public bool IsGroupPropertyOwner { get; }

    /// <summary>
    /// Признак типа владельца свойств: IElementFactoryTableRow
    /// </summary>
    public bool IsElementFactoryTableRow { get; }

    /// <summary>
    /// Признак типа владельца свойств: IViewpointFactoryTableRow
    /// </summary>
    public bool IsViewpointFactoryTableRow { get; }

    /// <summary>
    /// Множество классов долей из конкретного типа
    /// </summary>
    private readonly HashSet<int> _propertyOwnerClassIds;

    #endregion

    #region methods

    /// <summary>
    /// Получить перечень объектов соответствующих заданному типу
    /// </summary>
    /// <param name="objectIdentifiers">Область</param>
    public IEnumerable<IPropertyOwnerScopeItem> FilterByType(
        IEnumerable<IPropertyOwnerScopeItem> objectIdentifiers)
    {
        // A struct's "this" cannot be captured by a lambda, so a copy is taken for the deferred
        // Where.
        var self = this;
        // For the general interface no filter runs and the input passes through unchanged, because
        // every owner matches.
        return IsInterface
               ? objectIdentifiers
               : objectIdentifiers.Where(t => self.SuitedType(t.Identifier));
    }

    /// <summary>
    /// Получить перечень объектов соответствующих заданному типу
    /// </summary>
    /// <param name="objectIdentifiers">Область</param>
    public IEnumerable<ContractRealizerItem> FilterByType(
        IEnumerable<ContractRealizerItem> objectIdentifiers)
    {
        // Copies the struct for the lambda, as in the overload above.
        var self = this;
        // Matches the other overload: interface type means no filtering, otherwise the realizer's
        // item identifier is checked.
        return IsInterface
               ? objectIdentifiers
               : objectIdentifiers.Where(t => self.SuitedType(t.Item.Identifier));
    }
    
    /// <summary>
    /// Проверка на соответствие типу объекта
    /// </summary>
    /// <param name="propValueOwner">Объект</param>
    /// <returns></returns>
    public bool SuitedType(IModelObject propValueOwner) => SuitedType((int)((IIdentificable)propValueOwner).TypeId);

    /// <summary>
    /// Проверка на соответствие типу объекта
    /// </summary>
    /// <param name="propValueOwner">Объект</param>
    /// <returns></returns>
    public bool SuitedType(CoreObjectIdentifier propValueOwner) => SuitedType((int)propValueOwner.TypeId);
    
    /// <summary>
    /// Проверка на соответствие типу объекта
    /// </summary>
    /// <param name="ownerClassId">Объект</param>
    /// <returns></returns>
    public bool SuitedType(int ownerClassId) => _propertyOwnerClassIds.Contains(ownerClassId);

    #endregion
}

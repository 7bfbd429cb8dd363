/*
 * Adapts a catalog object to the service's index-driven object model: it reads and writes the
 * catalog's properties, runs its operations and opens its member collections by index. Each
 * override first hands the index to MultiCatalogImpl and acts only when the base returns false. It
 * then tests the index against catalog and interface metadata in turn, and returns false when
 * nothing matches. Operation arguments are read by position from the operation object, and
 * returned API objects go back through ObjectManager. Property-change notifications from the
 * catalog become queued property events.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class CatalogImpl : MultiCatalogImpl, ICatalogImpl
{
    /// <summary>
    /// Hands the base the catalog metadata together with the wrapped object; the same object is
    /// also kept below under its catalog type.
    /// </summary>
    internal CatalogImpl(ObjectManager objectManager, Welletec.Polynom.Api.ICatalog fullMdmCatalog)
        : 
        base(objectManager, Metadata.Meta.Meta.Catalog, fullMdmCatalog)
    {
        // Kept typed as ICatalog so catalog-specific members can be called directly throughout
        // this class.
        Catalog = fullMdmCatalog;
    }

    #region Кэшированная обертка фулл-мдм объекта

    public Welletec.Polynom.Api.ICatalog Catalog { get; }

    #endregion

    #region Реализация атрибутов, определенных абстрактными классами и интерфейсами, которые реализует объект

    /// <summary>
    /// These interface views use explicit casts, which are checked at run time, so a catalog object
    /// lacking the interface throws InvalidCastException instead of yielding null.
    /// </summary>
    public Welletec.Polynom.Api.ILinkScope? LinkScope
    {
        get
        {
            return (Welletec.Polynom.Api.ILinkScope)Catalog;
        }
    }

    public Welletec.Polynom.Api.IAbleToHaveChangeableName? AbleToHaveChangeableName
    {
        get
        {
            return (Welletec.Polynom.Api.IAbleToHaveChangeableName)Catalog;
        }
    }

    public Welletec.Polynom.Api.IAbleToHaveDescription? AbleToHaveDescription
    {
        get
        {
            return (Welletec.Polynom.Api.IAbleToHaveDescription)Catalog;
        }
    }

    public Welletec.Polynom.Api.IAbleToHaveIcon? AbleToHaveIcon
    {
        get
        {
            return (Welletec.Polynom.Api.IAbleToHaveIcon)Catalog;
        }
    }

    public Welletec.Polynom.Api.IBaseGroupOwner? BaseGroupOwner
    {
        get
        {
            return (Welletec.Polynom.Api.IBaseGroupOwner)Catalog;
        }
    }

    /// <summary>
    /// No cast is needed here because ICatalog converts to this interface at compile time; the same
    /// holds for GroupOwner and the two properties at the end of the class.
    /// </summary>
    public Welletec.Polynom.Api.IDeleteableApiObject? DeleteableApiObject
    {
        get
        {
            return Catalog;
        }
    }

    public Welletec.Polynom.Api.IGroupOwner? GroupOwner
    {
        get
        {
            return Catalog;
        }
    }

    public Welletec.Polynom.Api.IStructureItem? StructureItem
    {
        get
        {
            return (Welletec.Polynom.Api.IStructureItem)Catalog;
        }
    }

    #endregion

    #region Интегрированные методы Catalog

    /// <summary>
    /// Dispatches a synchronous operation by its index. Base operations are tried first, so an
    /// index the base claims never reaches the catalog branches. Returns true once a branch has
    /// stored a result, or false when the index is unknown here.
    /// </summary>
    public override bool ExecuteOperation(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
        {
            return true;
        }

        if (Metadata.Meta.Meta.Catalog.CopyToByDestinationReferenceAndNameOfTheCopyAndOptions.Match(index))
        {
            // Parameters are read by position (0, 1, 2); a null destination parameter reaches
            // CopyTo as a null reference through the ?. access.
            var destinationReferenceImpl = operationImpl.GetParamImpl<ReferenceImpl>(0);
            destinationReferenceImpl.EnsureValidOrNull("destinationReferenceImpl");

            var nameOfTheCopy = operationImpl.GetParam<string?>(1);
            // The int is cast to ClassificationCopyingOptions without a range check, since C# enum
            // casts accept any underlying value.
            var options = operationImpl.GetParam<int>(2);
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Catalog.CopyTo(destinationReferenceImpl?.Reference, nameOfTheCopy, (Welletec.Polynom.Api.ClassificationCopyingOptions)options)));
        }

        if (Metadata.Meta.Meta.Catalog.CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType.Match(index))
        {
            var name = operationImpl.GetParam<string>(0);
            var isEntry = operationImpl.GetParam<bool?>(1);
            var iconCode = operationImpl.GetParam<int?>(2);
            var id = operationImpl.GetParam<Guid?>(3);
            // Storage type arrives as a byte and, like the nullable flag, icon and id, is
            // forwarded as it is; the enum cast accepts any byte.
            var storageType = operationImpl.GetParam<byte>(4);
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Catalog.CreateGroup(name, isEntry, iconCode, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
        }

        if (Metadata.Meta.Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
        {
            // The int object type is mapped to a CLR type. The first public method named
            // GetEnumerable on the catalog's runtime type is closed over that type and invoked
            // with no arguments; First throws if no such method exists.
            var objectType = operationImpl.GetParam<int>(0);
            var type = ObjectManager.GetTypeFromObjectType((ObjectType)objectType);
            var result = Catalog.GetType().GetMethods().First(x => x.Name == "GetEnumerable").MakeGenericMethod(type).Invoke(Catalog, Array.Empty<object>());

            // The cast to IEnumerable<IPropertyOwner> relies on covariance, so it holds only when
            // the mapped type implements IPropertyOwner. The enumerator is bound to the catalog's
            // wrapper, and the operation returns the outcome of its first MoveNext call.
            var directEnumeratorImpl = ObjectManager.CreateScopeEnumerator(Catalog.WrapperCatalog, (IEnumerable<Welletec.Polynom.Api.IPropertyOwner>)result);
            return operationImpl.ReturnResult(directEnumeratorImpl.MoveNext());
        }

        if (Metadata.Meta.Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
        {
            var simplify = operationImpl.GetParam<bool>(0);
            // Unlike the typed enumeration above, this always requests the items as
            // IPropertyOwner.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Catalog.GetPropertyOwnerScopeItems<Welletec.Polynom.Api.IPropertyOwner>(simplify))!);
        }

        if (Metadata.Meta.Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
        {
            // Except, Intersect and Union share one shape: the scope parameter is validated, its
            // underlying scope (or null when the parameter is null) goes to the catalog, and
            // ObjectManager converts the resulting scope.
            var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scopeImpl.EnsureValidOrNull("scope");
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Catalog.Except(scopeImpl?.PropertyOwnerScope))!);
        }

        if (Metadata.Meta.Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
        {
            var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scopeImpl.EnsureValidOrNull("scope");
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Catalog.Intersect(scopeImpl?.PropertyOwnerScope)!));
        }

        if (Metadata.Meta.Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
        {
            var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scopeImpl.EnsureValidOrNull("scope");
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Catalog.Union(scopeImpl?.PropertyOwnerScope)!));
        }

        if (Metadata.Meta.Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
        {
            var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scopeImpl.EnsureValidOrNull("scope");
            // Options are cast to LinkedWithOptions without a range check, as with the copy
            // options.
            var options = operationImpl.GetParam<int>(1);
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Catalog.LinkedWith(scopeImpl?.PropertyOwnerScope, (Welletec.Polynom.Api.LinkedWithOptions)options)));
        }

        if (Metadata.Meta.Meta.IntfDeleteableApiObject.Delete.Match(index))
        {
            // Delete has no return value, so the operation completes through ReturnVoid.
            Catalog.Delete();
            return operationImpl.ReturnVoid();
        }

        if (Metadata.Meta.Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
        {
            var propertyOwnerImpl = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
            propertyOwnerImpl.EnsureValidOrNull("propertyOwner");
            // Contains yields a plain bool, which is returned directly without conversion by
            // ObjectManager.
            return operationImpl.ReturnResult(Catalog.Contains(propertyOwnerImpl?.PropertyOwner));
        }

        if (Metadata.Meta.Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
        {
            var objectType = operationImpl.GetParam<int>(0);
            // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
            // on the in-process object fails to load, its type's constraint missing).
            var collectionId = operationImpl.GetParam<ApiObjectIdentifier?>(1);
            // A missing collection identifier becomes the default ApiObjectIdentifier through
            // GetValueOrDefault; this catalog serves as the source scope.
            return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)objectType, collectionId.GetValueOrDefault()));
        }

        return false;
    }
    #endregion

    #region Асинхронный метод получения значения коллекции объекта

    /// <summary>
    /// Opens a member collection by index. After the base, Groups and LinkDefinitionEnds are each
    /// wrapped in a CollectionImpl under the caller's collection id, and the method reports that
    /// wrapper's IsAlive result. False means neither the base nor this class owns the index.
    /// </summary>
    public override bool GetMemberCollection(Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
        {
            return true;
        }

        if (Metadata.Meta.Meta.IntfGroupOwner.Groups.Match(index))
        {
            return (new Collections.CollectionImpl(ObjectManager,
                ObjectManager.PropertiesModelRegistry,
                this, Catalog.Groups, collectionId)).IsAlive();
        }

        if (Metadata.Meta.Meta.IntfLinkScope.LinkDefinitionEnds.Match(index))
        {
            return (new Collections.CollectionImpl(ObjectManager,
                ObjectManager.PropertiesModelRegistry,
                this, Catalog.LinkDefinitionEnds, collectionId)).IsAlive();
        }

        return false;
    }

    #endregion

    #region Методы и свойства, регламентирующие изменения состояния объекта

    /// <summary>
    /// Reads use the two-argument Match, which tests the index against interface members as placed
    /// in the catalog metadata; IconCode and Description are read straight from the catalog.
    /// </summary>
    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Metadata.Meta.Meta.IntfAbleToHaveIcon.IconCode.Match(Metadata.Meta.Meta.Catalog, index))
        {
            value = Catalog.IconCode;
            return true;
        }

        if (Metadata.Meta.Meta.IntfAbleToHaveDescription.Description.Match(Metadata.Meta.Meta.Catalog, index))
        {
            value = Catalog.Description;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each matched setter compares the old and new values and writes only when they differ, so an
    /// unchanged value never reaches the catalog's setter; the index counts as handled either way.
    /// </summary>
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Metadata.Meta.Meta.IntfAbleToHaveIcon.IconCode.Match(Metadata.Meta.Meta.Catalog, index))
        {
            var oldValue = Catalog.IconCode;
            // Precondition: value must be a boxed int, because unboxing null or any other type
            // throws.
            var newValue = (int)value!;
            if (oldValue != newValue)
            {
                Catalog.IconCode = newValue;
            }
            return true;
        }

        if (Metadata.Meta.Meta.IntfAbleToHaveDescription.Description.Match(Metadata.Meta.Meta.Catalog, index))
        {
            var oldValue = Catalog.Description;
            var newValue = (string?)value;
            // String inequality compares contents, so writing identical text again skips the
            // setter.
            if (oldValue != newValue)
            {
                Catalog.Description = newValue;
            }
            return true;
        }

        // For example, setting Name to "A" when it is already "A" returns true without calling the
        // catalog's Name setter.
        if (Metadata.Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Metadata.Meta.Meta.Catalog, index))
        {
            var oldValue = Catalog.Name;
            var newValue = (string?)value;
            if (oldValue != newValue)
            {
                Catalog.Name = newValue!;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Base processing runs first. Then catalog property names map to queued events tagged with the
    /// catalog metadata and the interface member; any other name adds nothing here.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        switch (propertyName)
        {
            case nameof(Catalog.IconCode):
                EnqueuePropertyEvent(Metadata.Meta.Meta.Catalog, Metadata.Meta.Meta.IntfAbleToHaveIcon.IconCode);
                return;

            case nameof(Catalog.Description):
                EnqueuePropertyEvent(Metadata.Meta.Meta.Catalog, Metadata.Meta.Meta.IntfAbleToHaveDescription.Description);
                return;
        }
    }

    #endregion

    #region Интерфейсные свойства

    public Welletec.Polynom.Api.IPropertyOwnerScope? PropertyOwnerScope
    {
        get
        {
            return Catalog;
        }
    }

    /// <summary>
    /// Returns the catalog's wrapper link scope rather than the catalog itself, unlike the other
    /// properties.
    /// </summary>
    public Wrapper.Properties.Extensions.Model.Scopes.ILinkScope? ModelLinkScope
    {
        get
        {
            return Catalog.WrapperLinkScope;
        }
    }

    #endregion
}

/*
 * Exposes one multi-cataloged item from the FullMdm wrapper layer through the API's
 * index-dispatched object protocol. Each override first lets the ModelObjectImpl base try the
 * request. Only when the base declines does this class match the byte index against metadata
 * descriptors for the interfaces it exposes (property owner, linkable, favorite, locatable, named
 * and identified), and then it forwards the call to the wrapped item. Parameters arrive as
 * positional values from the operation object, and API object parameters are unwrapped to their
 * inner wrapper objects. Object results go back through the ObjectManager as API object data, and
 * change notifications from the item are turned into queued property events by property name.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
#pragma warning disable
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Api;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Adapter for one wrapped multi-cataloged item. The same wrapped instance serves every
    /// interface view below, so all views share its state.
    /// </summary>
    internal class MultiCatalogedItemImpl : ModelObjectImpl, IMultiCatalogedItemImpl
    {
        /// <summary>
        /// The base receives the MultiCatalogedItem metadata descriptor along with the item, and
        /// this descriptor is what the index matching in the overrides is checked against. The item
        /// is also kept in a typed property so the overrides can reach members the base does not
        /// know about.
        /// </summary>
        internal MultiCatalogedItemImpl(ObjectManager objectManager, IMultiCatalogedItem fullMdmMultiCatalogedItem)
            : base(objectManager, Meta.MultiCatalogedItem, fullMdmMultiCatalogedItem, true)
        {
            this.MultiCatalogedItem = fullMdmMultiCatalogedItem;
        }

        /// <summary>
        /// Set once in the constructor and never replaced, so every forwarded call in this class
        /// reaches the same wrapped item.
        /// </summary>
        public IMultiCatalogedItem MultiCatalogedItem { get; }

        /// <summary>
        /// This property and the view properties after it all return the wrapped item itself, cast
        /// to the interface type a caller asks for. No separate objects are created for them.
        /// </summary>
        public IPropertyOwner PropertyOwner { get => this.MultiCatalogedItem; }

        public IPropertyValueOwner PropertyValueOwner { get => this.MultiCatalogedItem; }

        public IAbleToBeFavorite AbleToBeFavorite { get => this.MultiCatalogedItem; }

        public IAbleToBeRecent AbleToBeRecent { get => this.MultiCatalogedItem; }

        public IAbleToHaveId AbleToHaveId { get => this.MultiCatalogedItem; }

        public IAbleToHaveName AbleToHaveName { get => this.MultiCatalogedItem; }

        public ILinkable Linkable { get => this.MultiCatalogedItem; }

        public ILocateableApiObject LocateableApiObject { get => this.MultiCatalogedItem; }

        /// <summary>
        /// Returns true when a branch handled the index and sent a result or void through
        /// operationImpl. Returns false when no branch matched. Because the base is asked first, an
        /// index the base handles can never reach these branches. After that the branches are
        /// tested in order and the first match returns.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.IntfPropertyOwner.GetProtection.Match(index))
            {
                return operationImpl.ReturnResult((byte)this.MultiCatalogedItem.GetProtection());
            }

            if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
            {
                // Object parameters are unwrapped with the null-conditional operator, so a null
                // context group is passed on as null. Validation runs only when a group was
                // actually supplied.
                IBaseGroupImpl contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                contextGroup?.EnsureValidOrNull("contextGroup");

                // Options travel as an int and are cast to PropertyCollectionOptions. The
                // identifier at position 2 is handed to the helper together with the options.
                int options = operationImpl.GetParam<int>(1);
                var propertiesId = operationImpl.GetParam<ApiObjectIdentifier>(2);

                var resultProperties = PropertyCollectionHelper.GetProperties(this, this.MultiCatalogedItem, this.ObjectManager, propertiesId, contextGroup?.BaseGroup, (PropertyCollectionOptions)options);

                return operationImpl.ReturnResult(resultProperties);
            }

            // Matches the previous branch in parameter layout. The only difference is the helper
            // method called, which limits the properties to those from the context group.
            if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
            {
                IBaseGroupImpl contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                contextGroup?.EnsureValidOrNull("contextGroup");

                int options = operationImpl.GetParam<int>(1);
                var propertiesId = operationImpl.GetParam<ApiObjectIdentifier>(2);

                var resultProperties = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(this, this.MultiCatalogedItem, this.ObjectManager, propertiesId, contextGroup?.BaseGroup, (PropertyCollectionOptions)options);

                return operationImpl.ReturnResult(resultProperties);
            }

            if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
            {
                IPropertyDefinitionImpl propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                propertyDefinition?.EnsureValidOrNull("propertyDefinition");

                this.MultiCatalogedItem.CreateOwnProperty(propertyDefinition?.PropertyDefinition);

                return operationImpl.ReturnVoid();
            }

            // Each entry in the data collection is resolved to a property definition through the
            // ObjectManager. Entries that do not resolve become null and are dropped by the Where
            // filter. A null collection leaves the list empty, so CreateOwnProperties still
            // receives an empty sequence rather than null. Example: three entries where one does
            // not resolve lead to two definitions being passed.
            if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
            {
                var propertyDataCollection = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
                var propertyDataList = new List<IPropertyDefinition>();
                if (propertyDataCollection != null)
                {
                    foreach (var data in propertyDataCollection)
                    {
                        propertyDataList.Add(this.ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(data, true)?.PropertyDefinition);
                    }
                }

                // Where is lazy, so the null filtering happens only when CreateOwnProperties
                // enumerates the sequence.
                var properties = propertyDataList.Where(item => item != null);
                this.MultiCatalogedItem.CreateOwnProperties(properties);

                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
            {
                IPropertyDefinitionImpl propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                propertyDefinition?.EnsureValidOrNull("propertyDefinition");

                return operationImpl.ReturnResult(this.MultiCatalogedItem.DeleteOwnProperty(propertyDefinition?.PropertyDefinition));
            }

            // When no value data parameter is sent, valueData stays null and that null is passed
            // on to AssignPropertyValue. Otherwise a property value proxy is built and then
            // wrapped into value data.
            if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
            {
                IPropertyDefinitionImpl definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definition?.EnsureValidOrNull("definition");

                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull("contract");

                IPropertyValueData valueData = null;
                ApiPropValueData dataParam = operationImpl.GetParam<ApiPropValueData>(2);
                if (dataParam != null)
                {
                    // The property definition at parameter 0 is read a second time through
                    // GetWrapperPropertyDefinition, because building the proxy needs the
                    // wrapper-level definition rather than the FullMdm one.
                    var id = PropertyValueImpl.CreatePropertyValueProxy(this.ObjectManager, this.GetWrapperPropertyDefinition(operationImpl), dataParam);

                    // The second argument is true only when the data parameter carries ValueData.
                    // Hash and signature are copied from the parameter's Hash part.
                    valueData = this.ObjectManager.FullMdmFactory.CreatePropertyValueData(id, dataParam.ValueData != null, dataParam.Hash.Hash, dataParam.Hash.Signature);
                }

                // The object returned by the assignment is converted to API object data before it
                // is sent back.
                return operationImpl.ReturnResult(
                             this.ObjectManager.GetApiObjectData(
                                 this.MultiCatalogedItem.AssignPropertyValue(definition?.PropertyDefinition, contract?.Contract, valueData)));
            }

            if (Meta.IntfPropertyOwner.Evaluate.Match(index))
            {
                this.MultiCatalogedItem.Evaluate();

                return operationImpl.ReturnVoid();
            }

            // Multiplicities arrive as integers. They are cast to LinkEndMultiplicity and
            // collected into a set, so duplicates collapse. For example, [1, 1, 2] becomes a set
            // of two values. A null parameter leaves the set null, and that null is passed to
            // CreateLinkableEndsTree.
            if (Meta.IntfLinkable.CreateLinkableEndsTreeByOptionsAndShowMultiplicities.Match(index))
            {
                var option = operationImpl.GetParam<int>(0);
                var param1 = operationImpl.GetParam<IReadOnlyCollection<int>>(1);

                HashSet<LinkEndMultiplicity> multyplicies = null;
                if (param1 != null)
                {
                    multyplicies = param1.Select(item => (LinkEndMultiplicity)item).ToHashSet();
                }

                return operationImpl.ReturnResult(
                            this.ObjectManager.GetApiObjectData(
                                this.MultiCatalogedItem.CreateLinkableEndsTree((LinkDefClassificationTreeOptions)option, multyplicies)));
            }

            // Builds its value data exactly as the assignment branch does. Here the item's
            // uniqueness check result is returned directly, without conversion to API object data.
            if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
            {
                IPropertyDefinitionImpl definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definition?.EnsureValidOrNull("definition");

                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull("contract");

                IPropertyValueData valueData = null;
                ApiPropValueData dataParam = operationImpl.GetParam<ApiPropValueData>(2);
                if (dataParam != null)
                {
                    var id = PropertyValueImpl.CreatePropertyValueProxy(this.ObjectManager, this.GetWrapperPropertyDefinition(operationImpl), dataParam);

                    valueData = this.ObjectManager.FullMdmFactory.CreatePropertyValueData(id, dataParam.ValueData != null, dataParam.Hash.Hash, dataParam.Hash.Signature);
                }

                return operationImpl.ReturnResult(
                            this.MultiCatalogedItem.IsValueValidByUniqueness(definition?.PropertyDefinition, contract?.Contract, valueData));
            }

            // The option integer is cast to ElementLinksTreeOptions, and the tree the item builds
            // is returned as API object data.
            if (Meta.IntfLinkable.CreateLinksTreeByOptions.Match(index))
            {
                int option = operationImpl.GetParam<int>(0);

                return operationImpl.ReturnResult(
                            this.ObjectManager.GetApiObjectData(
                                 this.MultiCatalogedItem.CreateLinksTree((ElementLinksTreeOptions)option)));
            }

            // RealizeContract returns an object, so its result is converted. DerealizeContract in
            // the next branch returns its result as is.
            if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
            {
                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull("contract");

                return operationImpl.ReturnResult(
                            this.ObjectManager.GetApiObjectData(
                                 this.MultiCatalogedItem.RealizeContract(contract?.Contract)));
            }

            if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
            {
                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull("contract");

                return operationImpl.ReturnResult(this.MultiCatalogedItem.DerealizeContract(contract?.Contract));
            }

            // Sends a void reply once the dynamic property has been added.
            if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
            {
                IContractPropertySourceImpl contractPropertySource = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
                contractPropertySource?.EnsureValidOrNull("contractPropertySource");

                this.MultiCatalogedItem.AddDynamicProperty(contractPropertySource?.ContractPropertySource);

                return operationImpl.ReturnVoid();
            }

            // The link parameter is unwrapped to its ILink before the item is asked for the
            // matching link instance.
            if (Meta.IntfLinkable.GetLinkInstanceByLink.Match(index))
            {
                LinkImpl linkImpl = operationImpl.GetParamImpl<LinkImpl>(0);
                linkImpl.EnsureValidOrNull("linkImpl");

                ILink link = linkImpl?.Link;

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.GetLinkInstance(link)));
            }

            // Same pattern as the previous branch, using a link definition end to look up the
            // link.
            if (Meta.IntfLinkable.GetLinkByLinkDefinitionEnd.Match(index))
            {
                LinkDefinitionEndImpl linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                linkDefinitionEndImpl.EnsureValidOrNull("linkDefinitionEndImpl");

                ILinkDefinitionEnd linkDefinitionEnd = linkDefinitionEndImpl?.LinkDefinitionEnd;

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.GetLink(linkDefinitionEnd)));
            }

            // MoveTo and CanMoveTo take the same unwrapped favorites structure item. Only the
            // check returns a value.
            if (Meta.IntfAbleToBeFavorite.MoveToByTargetStructureItem.Match(index))
            {
                IFavoritesStructureItemImpl targetStructureItem = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
                targetStructureItem?.EnsureValidOrNull("targetStructureItem");

                this.MultiCatalogedItem.MoveTo(targetStructureItem?.FavoritesStructureItem);

                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfAbleToBeFavorite.CanMoveToByTargetStructureItem.Match(index))
            {
                IFavoritesStructureItemImpl targetStructureItem = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
                targetStructureItem?.EnsureValidOrNull("targetStructureItem");

                return operationImpl.ReturnResult(this.MultiCatalogedItem.CanMoveTo(targetStructureItem?.FavoritesStructureItem));
            }

            // Takes no parameters. The item's default location is returned unchanged, without API
            // object conversion.
            if (Meta.IntfLocateableApiObject.GetDefaultLocation.Match(index))
            {
                return operationImpl.ReturnResult(this.MultiCatalogedItem.GetDefaultLocation());
            }

            // These contract checks return the item's results directly. Only branches that yield
            // model objects go through GetApiObjectData.
            if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
            {
                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull("contract");

                return operationImpl.ReturnResult(
                            this.MultiCatalogedItem.CanRealizeContract(contract?.Contract));
            }

            if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
            {
                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull("contract");

                return operationImpl.ReturnResult(
                            this.MultiCatalogedItem.CanDerealizeContract(contract?.Contract));
            }

            if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
            {
                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull("contract");

                return operationImpl.ReturnResult(this.MultiCatalogedItem.Realizes(contract?.Contract));
            }

            // Without a context group the parameter positions shift. Options sit at 0 and the
            // identifier at 1, and the helper overload without a group is used.
            if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
            {
                int options = operationImpl.GetParam<int>(0);
                var propertiesId = operationImpl.GetParam<ApiObjectIdentifier>(1);

                var resultProperties = PropertyCollectionHelper.GetProperties(this, this.MultiCatalogedItem, this.ObjectManager, propertiesId, (PropertyCollectionOptions)options);

                return operationImpl.ReturnResult(resultProperties);
            }

            // The property definition is looked up by its code string, and the value found is
            // returned as API object data.
            if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
            {
                string propDefCode = operationImpl.GetParam<string>(0);

                return operationImpl.ReturnResult(
                            this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.GetPropertyValue(propDefCode)));

            }

            // The ignoreEvents flag from position 2 is passed through unchanged to the item's
            // GetProperty.
            if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
            {
                string propDefCode = operationImpl.GetParam<string>(0);

                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull("contract");

                bool ignoreEvents = operationImpl.GetParam<bool>(2);

                return operationImpl.ReturnResult(
                            this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.GetProperty(propDefCode, contract?.Contract, ignoreEvents)));

            }

            // Uses the GetProperty overload that takes a qualifier. Its flag sits at position 1
            // instead of 2.
            if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
            {
                IPropertyQualifierImpl propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                propertyQualifier?.EnsureValidOrNull("propertyQualifier");

                bool ignoreEvents = operationImpl.GetParam<bool>(1);

                return operationImpl.ReturnResult(
                            this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.GetProperty(propertyQualifier?.PropertyQualifier, ignoreEvents)));
            }

            if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
            {
                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull("contract");

                return operationImpl.ReturnResult(
                            this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.GetContractRealization(contract?.Contract)));
            }

            // Reports to the caller that this index is not an operation of this object.
            return false;
        }

        /// <summary>
        /// Each matched collection member wraps the item's collection in a CollectionImpl
        /// registered under collectionId, using the properties model registry. The reply is whether
        /// that wrapper is alive. Properties is the exception: it goes through the property
        /// collection helper.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            // A new CollectionImpl is built on every matching call. Whether an existing wrapper
            // registered under collectionId is reused depends on CollectionImpl and the
            // ObjectManager.
            if (Meta.IntfLinkable.Links.Match(index))
            {
                return new Collections.CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.MultiCatalogedItem.Links, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.RealizedContracts.Match(index))
            {
                return new Collections.CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.MultiCatalogedItem.RealizedContracts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.AllContracts.Match(index))
            {
                return new Collections.CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.MultiCatalogedItem.AllContracts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
            {
                return new Collections.CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.MultiCatalogedItem.InheritedConcepts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
            {
                return new Collections.CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.MultiCatalogedItem.AutoAppointedConcepts, collectionId).IsAlive();
            }

            // The property collection helper builds the Properties collection for this owner and
            // the wrapped item under the given collectionId.
            if (Meta.IntfPropertyOwner.Properties.Match(index))
            {
                return PropertyCollectionHelper.GetPropertyCollectionImpl(this.ObjectManager, this, this.MultiCatalogedItem, collectionId).IsAlive();
            }

            // The && short-circuits, so a collection is built only when the index is Scopes. Any
            // other index returns false.
            return Meta.IntfPropertyOwner.Scopes.Match(index) && new Collections.CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.MultiCatalogedItem.Scopes, collectionId).IsAlive();
        }

        /// <summary>
        /// Object-valued members are converted through GetApiObjectData, while Name, IsInFavorites
        /// and Id are returned as the raw values. Interface members are matched in the context of
        /// the MultiCatalogedItem descriptor. GroupPropertyOwner and MultiGroup belong to that
        /// descriptor itself and are matched by index alone.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // TileImage is declared on the property owner interface, so the class descriptor is
            // passed to resolve the index for this type.
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.MultiCatalogedItem, index))
            {
                value = this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.TileImage);
                return true;
            }

            if (Meta.IntfLinkable.LinkedElement.Match(Meta.MultiCatalogedItem, index))
            {
                value = this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.LinkedElement);
                return true;
            }

            if (Meta.IntfLinkable.OwnerGroup.Match(Meta.MultiCatalogedItem, index))
            {
                value = this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.OwnerGroup);
                return true;
            }

            if (Meta.MultiCatalogedItem.GroupPropertyOwner.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.GroupPropertyOwner);
                return true;
            }

            if (Meta.MultiCatalogedItem.MultiGroup.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.MultiCatalogedItem.MultiGroup);
                return true;
            }

            if (Meta.IntfAbleToHaveName.Name.Match(Meta.MultiCatalogedItem, index))
            {
                value = this.MultiCatalogedItem.Name;
                return true;
            }

            if (Meta.IntfAbleToBeFavorite.IsInFavorites.Match(Meta.MultiCatalogedItem, index))
            {
                value = this.MultiCatalogedItem.IsInFavorites;
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.MultiCatalogedItem, index))
            {
                value = this.MultiCatalogedItem.Id;
                return true;
            }

            // False means the index is not a readable member here.
            return false;
        }

        /// <summary>
        /// Adds no writable members of its own, so only indexes the base accepts can be set. Every
        /// other index returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base processes the notification first. The switch then maps property names to
        /// metadata events, and names not listed add no events. The mapped names mirror the members
        /// GetValue serves, so a client is told about every member it can read here.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                // nameof yields the simple member name, such as "TileImage", which is the string
                // the publisher is compared against.
                case nameof(this.MultiCatalogedItem.TileImage):
                    // Interface members are enqueued with the class descriptor plus the interface
                    // member. The class's own members in the cases below are enqueued with their
                    // descriptor alone.
                    this.EnqueuePropertyEvent(Meta.MultiCatalogedItem, Meta.IntfPropertyOwner.TileImage);
                    break;

                case nameof(this.MultiCatalogedItem.LinkedElement):
                    this.EnqueuePropertyEvent(Meta.MultiCatalogedItem, Meta.IntfLinkable.LinkedElement);
                    break;

                case nameof(this.MultiCatalogedItem.OwnerGroup):
                    this.EnqueuePropertyEvent(Meta.MultiCatalogedItem, Meta.IntfLinkable.OwnerGroup);
                    break;

                case nameof(this.MultiCatalogedItem.GroupPropertyOwner):
                    this.EnqueuePropertyEvent(Meta.MultiCatalogedItem.GroupPropertyOwner);
                    break;

                case nameof(this.MultiCatalogedItem.MultiGroup):
                    this.EnqueuePropertyEvent(Meta.MultiCatalogedItem.MultiGroup);
                    break;

                case nameof(this.MultiCatalogedItem.Name):
                    this.EnqueuePropertyEvent(Meta.MultiCatalogedItem, Meta.IntfAbleToHaveName.Name);
                    break;

                case nameof(this.MultiCatalogedItem.IsInFavorites):
                    this.EnqueuePropertyEvent(Meta.MultiCatalogedItem, Meta.IntfAbleToBeFavorite.IsInFavorites);
                    break;

                case nameof(this.MultiCatalogedItem.Id):
                    this.EnqueuePropertyEvent(Meta.MultiCatalogedItem, Meta.IntfAbleToHaveId.Id);
                    break;
            }
        }


        /// <summary>
        /// Always reads operation parameter 0 as the concrete PropertyDefinitionImpl and returns
        /// its wrapper-level definition. The value-data branches call it because their property
        /// definition sits at position 0.
        /// </summary>
        private Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            PropertyDefinitionImpl propDefImpl = operationImpl.GetParamImpl<PropertyDefinitionImpl>(0);
            return propDefImpl.PropertyDefinition.WrapperPropertyDefinition;
        }

        /// <summary>
        /// Both model-level owner views return the wrapper-level item, not the FullMdm item used by
        /// the operation branches.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner { get => this.MultiCatalogedItem.WrapperMultiCatalogedItem; }

        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner => this.MultiCatalogedItem.WrapperMultiCatalogedItem;

        /// <summary>
        /// Reuses a PropertyCollectionImpl already registered under collectionId. Only if none is
        /// found does it create a new one for this owner and item.
        /// </summary>
        public Collections.PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId)
        {
            return this.ObjectManager.GetObjectImpl<Collections.PropertyCollectionImpl>(collectionId) ?? new Collections.PropertyCollectionImpl(this.ObjectManager, this, this.MultiCatalogedItem, collectionId);
        }

        /// <summary>
        /// Looks up the qualifier in the owner properties returned by GetTemporalOwnerProperties.
        /// The two true flags are passed unchanged to the lookup.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier)
        {
            return this.GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);
        }

        /// <summary>
        /// Requests owner properties from the wrapper-level item with true on every call. Nothing
        /// is stored in this class.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties GetTemporalOwnerProperties()
        {
            return this.MultiCatalogedItem.WrapperMultiCatalogedItem.GetOwnerProperties(true);
        }

        /// <summary>
        /// Returns false for every name. The argument is not examined.
        /// </summary>
        public bool CheckSimilarName(string name)
        {
            return false;
        }
    }
}

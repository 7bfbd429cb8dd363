/*
 * Exposes one model element to remote API callers. A dispatcher passes in an operation or member
 * index, ElementImpl matches it against meta descriptors, and it forwards the call to the wrapped
 * IElement. ExecuteOperation, GetMemberCollection, GetValue and SetValue each let the base class
 * try first, then test their own descriptors in a fixed order, and return false when nothing
 * matches. Parameters arrive as API data and are resolved back to implementation objects through
 * ObjectManager; results leave as ApiObjectData, identifiers or plain values. Change notifications
 * from the element become property events, and CheckSimilarName searches for other elements that
 * carry the same name.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using System.Collections.Generic;
    using System.Linq;
    using Metadata;
    using Metadata.Base;
    using Metadata.Meta;
    using Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Wrapper.FullMdm;
    using Welletec.Polynom.Api;
    using Wrapper.FullMdm.Interfaces;
    using Wrapper.Properties.Extensions.Model;
    using Wrapper.Properties.Extensions.Model.Scopes;
    using Wrapper.Properties.Extensions.Model.Search;
    using DataContract.Objects;
    using Internal;
    using Implementations.Collections;
    using Implementations.Interfaces;
    using Operations;

    /// <summary>
    /// Adapter between the API object model and one IElement: every interface view below hands out
    /// the same wrapped instance, and the overrides route indexed requests to it.
    /// </summary>
    internal class ElementImpl : ModelObjectImpl, IElementImpl
    {
        /// <summary>
        /// The element is handed to the base together with the Meta.Element descriptor, so the
        /// base-class lookups run against the element meta type before this class adds its own
        /// members.
        /// </summary>
        internal ElementImpl(
            ObjectManager objectManager,
            IElement fullMdmElement)
            : base(objectManager, Meta.Element, fullMdmElement, true)
        {
            // Kept under a typed name so every branch below can call element members directly
            // without casting the object stored by the base.
            Element = fullMdmElement;
        }

        public IElement Element { get; }

        /// <summary>
        /// Each of these views returns the same wrapped element typed as one of its API interfaces,
        /// so callers that need only one capability get a narrowed reference without a separate
        /// object.
        /// </summary>
        public IPropertyOwner PropertyOwner => Element;

        public IPropertyValueOwner PropertyValueOwner => Element;

        public IAbleToBeFavorite AbleToBeFavorite => Element;

        public IAbleToBeRecent AbleToBeRecent => Element;

        public IAbleToHaveChangeableName AbleToHaveChangeableName => Element;

        public IAbleToHaveDescription AbleToHaveDescription => Element;

        public IAbleToHaveElementFactoryLocation AbleToHaveElementFactoryLocation => Element;

        public IAbleToHaveId AbleToHaveId => Element;

        public IAbleToHaveName AbleToHaveName => Element;

        /// <summary>
        /// The cast names the API namespace explicitly because an interface of the same name is
        /// also in scope; this selects the API-side interface for this view.
        /// </summary>
        public IAbleToHaveUniqueId AbleToHaveUniqueId => (Welletec.Polynom.Api.IAbleToHaveUniqueId)Element;

        public IApplicableApiObject ApplicableApiObject => Element;

        public IBaseGroupMember BaseGroupMember => Element;

        public IDeleteableApiObject DeleteableApiObject => Element;

        public IDocumentOwner DocumentOwner => Element;

        /// <summary>
        /// Unlike the API views around it, this and ModelGroupPropertyOwner return the lower-level
        /// WrapperElement, because the model-side document and group-property interfaces are
        /// implemented there.
        /// </summary>
        public Wrapper.Properties.Extensions.Model.Documents.IDocumentOwner ModelDocumentOwner => Element.WrapperElement;

        public IGroupPropertyOwner GroupPropertyOwner => Element;

        public Wrapper.Properties.Extensions.Model.Catalogization.IGroupPropertyOwner ModelGroupPropertyOwner => Element.WrapperElement;

        public ILinkable Linkable => Element;

        public ILocateableApiObject LocateableApiObject => Element;

        public ISerialNumberOwner SerialNumberOwner => Element;

        /// <summary>
        /// Runs one operation chosen by index and writes its outcome through operationImpl.
        /// Parameters are read by position (0, 1, 2, ...) in the order the meta descriptor declares
        /// them. Returns true once a branch has produced a result, or false at the end if no
        /// descriptor matched.
        /// </summary>
        public override bool ExecuteOperation(
            SyncOverAsyncOperationImpl operationImpl,
            byte index)
        {
            // Base-class operations win: if the base already handled this index, none of the
            // element-specific branches below are tried.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.IntfPropertyOwner.GetProtection.Match(index))
            {
                // The protection value is sent as a byte, so its numeric value must fit in 0..255
                // to survive the cast unchanged.
                return operationImpl.ReturnResult((byte)Element.GetProtection());
            }

            // Parameters are destination group (0), name of the copy (1) and copying options (2).
            // The options arrive as an int and are cast to ClassificationItemCopyingOptions, and
            // the copy is returned as ApiObjectData.
            if (Meta.Element.CopyToByDestinationGroupAndNameOfTheCopyAndOptions.Match(index))
            {
                GroupImpl destinationGroupImpl = operationImpl.GetParamImpl<GroupImpl>(0);
                destinationGroupImpl.EnsureValidOrNull(nameof(destinationGroupImpl));
                // A null group implementation yields a null group, which is passed on to CopyTo as
                // is.
                IGroup destinationGroup = destinationGroupImpl?.Group;
                string nameOfTheCopy = operationImpl.GetParam<string>(1);
                int options = operationImpl.GetParam<int>(2);

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        Element.CopyTo(destinationGroup, nameOfTheCopy, (ClassificationItemCopyingOptions)options)));
            }

            // Links one viewpoint; the viewpoint implementation from parameter 0 is unwrapped to
            // its model IViewpoint before the call.
            if (Meta.Element.LinkViewpointByViewpoint.Match(index))
            {
                ViewpointImpl viewpointImpl = operationImpl.GetParamImpl<ViewpointImpl>(0);
                viewpointImpl.EnsureValidOrNull(nameof(viewpointImpl));
                IViewpoint viewpoint = viewpointImpl?.Viewpoint;

                Element.LinkViewpoint(viewpoint);

                return operationImpl.ReturnVoid();
            }

            // Bulk link. A null parameter collection becomes an empty list, so LinkViewpoints
            // still runs with nothing to link.
            if (Meta.Element.LinkViewpointsByViewpoints.Match(index))
            {
                IReadOnlyCollection<ApiObjectData> viewpoints =
                    operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
                var viewpointsWrappers = new List<IViewpoint>();
                if (viewpoints != null)
                {
                    foreach (ApiObjectData data in viewpoints)
                    {
                        // The true argument is passed to GetObjectImpl for every entry; any entry
                        // that does not resolve to a viewpoint adds a null, which the filter below
                        // removes.
                        viewpointsWrappers.Add(ObjectManager.GetObjectImpl<IViewpointImpl>(data, true)?.Viewpoint);
                    }
                }

                // Where is lazy: nulls are dropped as LinkViewpoints enumerates the sequence, not
                // here. For example, three data entries of which one does not resolve pass two
                // viewpoints on.
                var filteredViewpoints = viewpointsWrappers.Where(item => item != null);
                Element.LinkViewpoints(filteredViewpoints);

                return operationImpl.ReturnVoid();
            }

            if (Meta.Element.UnlinkViewpointByViewpoint.Match(index))
            {
                ViewpointImpl viewpointImpl = operationImpl.GetParamImpl<ViewpointImpl>(0);
                viewpointImpl.EnsureValidOrNull(nameof(viewpointImpl));
                IViewpoint viewpoint = viewpointImpl?.Viewpoint;

                Element.UnlinkViewpoint(viewpoint);

                return operationImpl.ReturnVoid();
            }

            // Mirror of the bulk link branch above: the same null-collection and null-entry
            // handling, but calling UnlinkViewpoints.
            if (Meta.Element.UnlinkViewpointsByViewpoints.Match(index))
            {
                IReadOnlyCollection<ApiObjectData> viewpoints =
                    operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
                var viewpointsWrappers = new List<IViewpoint>();
                if (viewpoints != null)
                {
                    foreach (ApiObjectData data in viewpoints)
                    {
                        viewpointsWrappers.Add(ObjectManager.GetObjectImpl<IViewpointImpl>(data, true)?.Viewpoint);
                    }
                }

                IEnumerable<IViewpoint> filteredViewpoints = viewpointsWrappers.Where(item => item != null);
                Element.UnlinkViewpoints(filteredViewpoints);

                return operationImpl.ReturnVoid();
            }

            if (Meta.Element.GetBOSimpleLocation.Match(index))
            {
                return operationImpl.ReturnResult(Element.GetBOSimpleLocation());
            }

            // The string parameter is handed unchanged to CreateExtraLocation, and the newly
            // created object goes back to the caller as ApiObjectData.
            if (Meta.Element.CreateExtraLocationByExtraLocation.Match(index))
            {
                string extraLocation = operationImpl.GetParam<string>(0);

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Element.CreateExtraLocation(extraLocation)));
            }

            // Moves the element into another group. This branch returns no value;
            // CanMoveToByDestinationGroup below asks the same question in advance and returns the
            // element's answer as a result.
            if (Meta.Element.MoveToByDestinationGroup.Match(index))
            {
                GroupImpl destinationGroupImpl = operationImpl.GetParamImpl<GroupImpl>(0);
                destinationGroupImpl.EnsureValidOrNull(nameof(destinationGroupImpl));
                IGroup destinationGroup = destinationGroupImpl?.Group;

                Element.MoveTo(destinationGroup);

                return operationImpl.ReturnVoid();
            }

            if (Meta.Element.CanMoveToByDestinationGroup.Match(index))
            {
                GroupImpl destinationGroupImpl = operationImpl.GetParamImpl<GroupImpl>(0);
                destinationGroupImpl.EnsureValidOrNull(nameof(destinationGroupImpl));
                IGroup destinationGroup = destinationGroupImpl?.Group;

                return operationImpl.ReturnResult(Element.CanMoveTo(destinationGroup));
            }

            // Parameter 0 is an optional context group, 1 the PropertyCollectionOptions flags as
            // an int, and 2 the identifier the resulting property collection is registered under.
            // PropertyCollectionHelper builds the collection and returns its identifier.
            if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
            {
                IBaseGroupImpl contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                // The group is validated only when one was supplied; without it, the helper
                // receives a null BaseGroup.
                if (contextGroupImpl != null)
                {
                    contextGroupImpl.EnsureValidOrNull("contextGroup");
                }

                var options = operationImpl.GetParam<int>(1);
                var id = operationImpl.GetParam<ApiObjectIdentifier>(2);
                ApiObjectIdentifier resultApiObjectIdentifier = PropertyCollectionHelper.GetProperties(
                    this,
                    Element,
                    ObjectManager,
                    id,
                    contextGroupImpl?.BaseGroup,
                    (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(resultApiObjectIdentifier);
            }

            // Same parameter layout as the branch above, but calls the helper variant that
            // collects properties only from the context group.
            if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
            {
                IBaseGroupImpl contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                if (contextGroupImpl != null)
                {
                    contextGroupImpl.EnsureValidOrNull("contextGroup");
                }

                var options = operationImpl.GetParam<int>(1);
                var id = operationImpl.GetParam<ApiObjectIdentifier>(2);
                ApiObjectIdentifier resultApiObjectIdentifier = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(
                    this,
                    Element,
                    ObjectManager,
                    id,
                    contextGroupImpl?.BaseGroup,
                    (PropertyCollectionOptions)options);

                return operationImpl.ReturnResult(resultApiObjectIdentifier);
            }

            // Creates an own property for one definition. Here and in the other definition and
            // contract branches, the validity check is skipped when the parameter is null, and
            // null is passed on.
            if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
            {
                IPropertyDefinitionImpl propertyDefinitionImpl =
                    operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (propertyDefinitionImpl != null)
                {
                    propertyDefinitionImpl.EnsureValidOrNull("propertyDefinition");
                }

                IPropertyDefinition propertyDefinition = propertyDefinitionImpl?.PropertyDefinition;

                Element.CreateOwnProperty(propertyDefinition);

                return operationImpl.ReturnVoid();
            }

            // Bulk version: each data entry is resolved to a property definition; a null parameter
            // collection or entries that fail to resolve reduce the set passed to
            // CreateOwnProperties instead of adding nulls.
            if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
            {
                IReadOnlyCollection<ApiObjectData> propertyDefinitions =
                    operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
                var propertyDefinitionsWrappers = new List<IPropertyDefinition>();
                if (propertyDefinitions != null)
                {
                    foreach (ApiObjectData data in propertyDefinitions)
                    {
                        propertyDefinitionsWrappers.Add(
                            ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(data, true)
                                ?.PropertyDefinition);
                    }
                }

                IEnumerable<IPropertyDefinition> filteredPropertyDefinitions = propertyDefinitionsWrappers.Where(
                    item => item != null);
                Element.CreateOwnProperties(filteredPropertyDefinitions);

                return operationImpl.ReturnVoid();
            }

            // Unlike creation, deletion returns the element's result to the caller.
            if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
            {
                IPropertyDefinitionImpl propertyDefinitionImpl =
                    operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (propertyDefinitionImpl != null)
                {
                    propertyDefinitionImpl.EnsureValidOrNull("propertyDefinition");
                }

                IPropertyDefinition propertyDefinition = propertyDefinitionImpl?.PropertyDefinition;

                return operationImpl.ReturnResult(Element.DeleteOwnProperty(propertyDefinition));
            }

            // Parameter 0 is the property definition, 1 an optional contract and 2 the serialized
            // value data. The value data is rebuilt into model form before AssignPropertyValue is
            // called, and the resulting property value is returned as ApiObjectData.
            if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
            {
                IPropertyDefinitionImpl definitionImpl =
                    operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (definitionImpl != null)
                {
                    definitionImpl.EnsureValidOrNull("definition");
                }

                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                // Stays null when the caller sent no value data, so AssignPropertyValue receives
                // null in that case.
                IPropertyValueData propertyValueData = null;
                var dataFromRemoting = operationImpl.GetParam<ApiPropValueData>(2);
                if (dataFromRemoting != null)
                {
                    // The proxy is typed by the wrapper-level definition, which
                    // GetWrapperPropertyDefinition reads again from parameter 0 in concrete
                    // PropertyDefinitionImpl form.
                    PropertyValueProxy propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(
                        ObjectManager,
                        GetWrapperPropertyDefinition(operationImpl),
                        dataFromRemoting);
                    // The second argument tells the factory whether actual value data was sent: a
                    // payload whose ValueData is null still yields a value-data object, flagged as
                    // having none. The hash and signature from the payload are passed along
                    // unchanged.
                    propertyValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(
                        propertyValueProxy,
                        dataFromRemoting.ValueData != null,
                        dataFromRemoting.Hash.Hash,
                        dataFromRemoting.Hash.Signature);
                }

                IPropertyValue propertyValue = Element.AssignPropertyValue(
                    definitionImpl?.PropertyDefinition,
                    contractImpl?.Contract,
                    propertyValueData);

                return
                    operationImpl.ReturnResult(ObjectManager.GetApiObjectData(propertyValue));
            }

            // Evaluation has no parameters and returns nothing to the caller.
            if (Meta.IntfPropertyOwner.Evaluate.Match(index))
            {
                Element.Evaluate();

                return operationImpl.ReturnVoid();
            }

            // Rebuilds the value data exactly as the assignment branch does, but only asks whether
            // that value would be unique; nothing is assigned.
            if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
            {
                IPropertyDefinitionImpl definitionImpl =
                    operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (definitionImpl != null)
                {
                    definitionImpl.EnsureValidOrNull("definition");
                }

                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                IPropertyValueData propertyValueData = null;
                var dataFromRemoting = operationImpl.GetParam<ApiPropValueData>(2);
                if (dataFromRemoting != null)
                {
                    PropertyValueProxy propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(
                        ObjectManager,
                        GetWrapperPropertyDefinition(operationImpl),
                        dataFromRemoting);
                    propertyValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(
                        propertyValueProxy,
                        dataFromRemoting.ValueData != null,
                        dataFromRemoting.Hash.Hash,
                        dataFromRemoting.Hash.Signature);
                }

                bool isValid = Element.IsValueValidByUniqueness(
                    definitionImpl?.PropertyDefinition,
                    contractImpl?.Contract,
                    propertyValueData);

                return operationImpl.ReturnResult(isValid);
            }

            // Document link and unlink unwrap the DocumentImpl to its model IDocument; unlinking
            // also returns the element's result.
            if (Meta.IntfDocumentOwner.LinkDocumentByDocument.Match(index))
            {
                DocumentImpl documentImpl = operationImpl.GetParamImpl<DocumentImpl>(0);
                documentImpl.EnsureValidOrNull(nameof(documentImpl));
                IDocument document = documentImpl?.Document;

                Element.LinkDocument(document);

                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfDocumentOwner.UnlinkDocumentByDocument.Match(index))
            {
                DocumentImpl documentImpl = operationImpl.GetParamImpl<DocumentImpl>(0);
                documentImpl.EnsureValidOrNull(nameof(documentImpl));
                IDocument document = documentImpl?.Document;

                return operationImpl.ReturnResult(Element.UnlinkDocument(document));
            }

            // Parameter 0 holds LinkDefClassificationTreeOptions as an int; parameter 1 is an
            // optional list of multiplicities as ints.
            if (Meta.IntfLinkable.CreateLinkableEndsTreeByOptionsAndShowMultiplicities.Match(index))
            {
                var options = operationImpl.GetParam<int>(0);
                IReadOnlyCollection<int> showMultiplicities = operationImpl.GetParam<IReadOnlyCollection<int>>(1);
                // Null stays distinct from an empty set: when no multiplicity list is sent,
                // CreateLinkableEndsTree receives null rather than an empty HashSet.
                HashSet<LinkEndMultiplicity> hashSetShowMultiplicities = null;

                if (showMultiplicities != null)
                {
                    // Each int is cast to LinkEndMultiplicity, and duplicates collapse in the set;
                    // for example, [1, 1, 2] becomes a two-member set.
                    hashSetShowMultiplicities =
                        showMultiplicities.Select(item => (LinkEndMultiplicity)item)
                            .ToHashSet();
                }

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Element.CreateLinkableEndsTree((LinkDefClassificationTreeOptions)options, hashSetShowMultiplicities)));
            }

            // The int option is cast to ElementLinksTreeOptions, and the created tree goes back as
            // ApiObjectData.
            if (Meta.IntfLinkable.CreateLinksTreeByOptions.Match(index))
            {
                var options = operationImpl.GetParam<int>(0);

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(Element.CreateLinksTree((ElementLinksTreeOptions)options)));
            }

            // Deletes the wrapped element itself; no result beyond the void completion is
            // returned.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                Element.Delete();

                return operationImpl.ReturnVoid();
            }

            // Realizing a contract returns the resulting object as ApiObjectData; derealizing
            // returns the element's result directly.
            if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                ApiObjectData resultApiObjectData = ObjectManager.GetApiObjectData(
                    Element.RealizeContract(contractImpl?.Contract));
                return operationImpl.ReturnResult(resultApiObjectData);
            }

            if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(Element.DerealizeContract(contractImpl?.Contract));
            }

            // Adds a dynamic property from a contract property source; a missing source is passed
            // on as null.
            if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
            {
                IContractPropertySourceImpl contractPropertySourceImpl =
                    operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
                if (contractPropertySourceImpl != null)
                {
                    contractPropertySourceImpl.EnsureValidOrNull("contractPropertySource");
                }

                IContractPropertySource contractPropertySource = contractPropertySourceImpl?.ContractPropertySource;

                Element.AddDynamicProperty(contractPropertySource);

                return operationImpl.ReturnVoid();
            }

            // Returns the element's answer for the given restricted list; the list implementation
            // is unwrapped to its model IRestrictedList first.
            if (Meta.IntfGroupPropertyOwner.IsInRestrictedListByRestrictedList.Match(index))
            {
                RestrictedListImpl restrictedListImpl = operationImpl.GetParamImpl<RestrictedListImpl>(0);
                restrictedListImpl.EnsureValidOrNull(nameof(restrictedListImpl));
                IRestrictedList restrictedList = restrictedListImpl?.RestrictedList;

                return operationImpl.ReturnResult(Element.IsInRestrictedList(restrictedList));
            }

            if (Meta.IntfLocateableApiObject.GetDefaultLocation.Match(index))
            {
                return operationImpl.ReturnResult(Element.GetDefaultLocation());
            }

            // Four int parameters in fixed order (vault, reference, catalog and group number) go
            // unchanged to DirectSetSerialNumbers.
            if (Meta.IntfSerialNumberOwner.DirectSetSerialNumbersByVaultNumberAndReferenceNumberAndCatalogNumberAndGroupNumber.Match(index))
            {
                var vaultNumber = operationImpl.GetParam<int>(0);
                var referenceNumber = operationImpl.GetParam<int>(1);
                var catalogNumber = operationImpl.GetParam<int>(2);
                var groupNumber = operationImpl.GetParam<int>(3);

                Element.DirectSetSerialNumbers(vaultNumber, referenceNumber, catalogNumber, groupNumber);

                return operationImpl.ReturnVoid();
            }

            // Same as the context-group property query above, but without a group: parameter 0
            // holds the options and 1 the collection identifier.
            if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
            {
                var options = operationImpl.GetParam<int>(0);
                var id = operationImpl.GetParam<ApiObjectIdentifier>(1);
                ApiObjectIdentifier resultApiObjectIdentifier = PropertyCollectionHelper.GetProperties(
                    this,
                    Element,
                    ObjectManager,
                    id,
                    (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(resultApiObjectIdentifier);
            }

            // Looks up this element's instance of the given link and returns it as ApiObjectData.
            if (Meta.IntfLinkable.GetLinkInstanceByLink.Match(index))
            {
                LinkImpl linkImpl = operationImpl.GetParamImpl<LinkImpl>(0);
                linkImpl.EnsureValidOrNull(nameof(linkImpl));
                ILink link = linkImpl?.Link;

                ApiObjectData resultApiObjectData = ObjectManager.GetApiObjectData(Element.GetLinkInstance(link));
                return operationImpl.ReturnResult(resultApiObjectData);
            }

            // These three contract branches only query: whether the contract can be realized, can
            // be derealized, or is already realized. Each returns the element's answer and changes
            // nothing.
            if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(Element.CanRealizeContract(contractImpl?.Contract));
            }

            if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(Element.CanDerealizeContract(contractImpl?.Contract));
            }

            if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(Element.Realizes(contractImpl?.Contract));
            }

            // The property value is looked up by its definition code string alone, with no
            // contract or event option.
            if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
            {
                string propertyDefinitionCode = operationImpl.GetParam<string>(0);

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(Element.GetPropertyValue(propertyDefinitionCode)));
            }

            // Parameter order is definition code (0), optional contract (1) and the ignore-events
            // flag (2), all passed on to the three-argument GetProperty overload.
            if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
            {
                string propertyDefinitionCode = operationImpl.GetParam<string>(0);
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                var ignoreEvents = operationImpl.GetParam<bool>(2);

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        Element.GetProperty(propertyDefinitionCode, contractImpl?.Contract, ignoreEvents)));
            }

            // Overload that locates the property through a qualifier object instead of a code
            // string; the ignore-events flag comes second here.
            if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
            {
                IPropertyQualifierImpl propertyQualifierImpl =
                    operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (propertyQualifierImpl != null)
                {
                    propertyQualifierImpl.EnsureValidOrNull("propertyQualifier");
                }

                var ignoreEvents = operationImpl.GetParam<bool>(1);

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        Element.GetProperty(propertyQualifierImpl?.PropertyQualifier, ignoreEvents)));
            }

            // Returns the element's realization object for the given contract as ApiObjectData.
            if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(Element.GetContractRealization(contractImpl?.Contract)));
            }

            // The favorites target is passed to the group overload of MoveTo through an explicit
            // cast: null stays null, and a non-null item must implement the API IGroup or the cast
            // throws InvalidCastException.
            if (Meta.IntfAbleToBeFavorite.MoveToByTargetStructureItem.Match(index))
            {
                IFavoritesStructureItemImpl targetStructureItemImpl = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
                if (targetStructureItemImpl != null)
                {
                    targetStructureItemImpl.EnsureValidOrNull("targetStructureItem");
                }

                IFavoritesStructureItem targetStructureItem = targetStructureItemImpl?.FavoritesStructureItem;

                Element.MoveTo((Welletec.Polynom.Api.IGroup)targetStructureItem);

                return operationImpl.ReturnVoid();
            }

            // Uses the same cast as the move branch above, but only asks whether the move is
            // possible.
            if (Meta.IntfAbleToBeFavorite.CanMoveToByTargetStructureItem.Match(index))
            {
                IFavoritesStructureItemImpl targetStructureItemImpl = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
                if (targetStructureItemImpl != null)
                {
                    targetStructureItemImpl.EnsureValidOrNull("targetStructureItem");
                }

                IFavoritesStructureItem targetStructureItem = targetStructureItemImpl?.FavoritesStructureItem;

                return operationImpl.ReturnResult(Element.CanMoveTo((Welletec.Polynom.Api.IGroup)targetStructureItem));
            }

            // Finds the link attached at the given link definition end and returns it as
            // ApiObjectData.
            if (Meta.IntfLinkable.GetLinkByLinkDefinitionEnd.Match(index))
            {
                LinkDefinitionEndImpl linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                linkDefinitionEndImpl.EnsureValidOrNull(nameof(linkDefinitionEndImpl));
                ILinkDefinitionEnd linkDefinitionEnd = linkDefinitionEndImpl?.LinkDefinitionEnd;

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Element.GetLink(linkDefinitionEnd)));
            }

            if (Meta.IntfAbleToHaveElementFactoryLocation.GetElementFactoryLocation.Match(index))
            {
                return operationImpl.ReturnResult(Element.GetElementFactoryLocation());
            }

            // Reached only when no descriptor matched, telling the dispatcher this object does not
            // handle the index.
            return false;
        }

        /// <summary>
        /// Builds the collection object that backs a collection-valued member. Each branch wraps
        /// the element's own sequence in a CollectionImpl registered under collectionId and reports
        /// whether it is alive. The base class gets the first chance, as in ExecuteOperation.
        /// </summary>
        public override bool GetMemberCollection(
            AsyncOperationImpl operationImpl,
            byte index,
            ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            // Every CollectionImpl here receives the same manager, registry and owner; only the
            // source sequence read from the element differs between branches.
            if (Meta.IntfPropertyOwner.RealizedContracts.Match(index))
            {
                return new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.RealizedContracts,
                        collectionId)
                    .IsAlive();
            }

            if (Meta.IntfPropertyOwner.AllContracts.Match(index))
            {
                return new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.AllContracts,
                        collectionId)
                    .IsAlive();
            }

            if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
            {
                return new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.InheritedConcepts,
                        collectionId)
                    .IsAlive();
            }

            if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
            {
                return new CollectionImpl(
                    ObjectManager,
                    ObjectManager.PropertiesModelRegistry,
                    this,
                    Element.AutoAppointedConcepts,
                    collectionId).IsAlive();
            }

            // Properties is the one member built through PropertyCollectionHelper rather than a
            // plain CollectionImpl, matching the helper used by the property query operations.
            if (Meta.IntfPropertyOwner.Properties.Match(index))
            {
                return PropertyCollectionHelper.GetPropertyCollectionImpl(ObjectManager, this, Element, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.Scopes.Match(index))
            {
                return new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.Scopes,
                        collectionId)
                    .IsAlive();
            }

            if (Meta.IntfGroupPropertyOwner.ParentGroups.Match(index))
            {
                return new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.ParentGroups,
                        collectionId)
                    .IsAlive();
            }

            if (Meta.IntfGroupPropertyOwner.RestrictedListItems.Match(index))
            {
                return new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.RestrictedListItems,
                        collectionId)
                    .IsAlive();
            }

            if (Meta.IntfLinkable.Links.Match(index))
            {
                return new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.Links,
                        collectionId)
                    .IsAlive();
            }

            if (Meta.Element.Viewpoints.Match(index))
            {
                return new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.Viewpoints,
                        collectionId)
                    .IsAlive();
            }

            // Link definition ends that the element exposes for compatibility search are offered
            // as an ordinary collection member.
            if (Meta.Element.AvailableLinkDefinitionEndsForCompatibilitySearch.Match(index))
            {
                return
                    new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.AvailableLinkDefinitionEndsForCompatibilitySearch,
                        collectionId).IsAlive();
            }

            if (Meta.IntfDocumentOwner.AllDocuments.Match(index))
            {
                return
                    new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.AllDocuments,
                        collectionId).IsAlive();
            }

            if (Meta.IntfDocumentOwner.Documents.Match(index))
            {
                return
                    new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.Documents,
                        collectionId).IsAlive();
            }

            if (Meta.Element.ExtraLocations.Match(index))
            {
                return
                    new CollectionImpl(
                        ObjectManager,
                        ObjectManager.PropertiesModelRegistry,
                        this,
                        Element.ExtraLocations,
                        collectionId).IsAlive();
            }

            // No collection member matched this index.
            return false;
        }

        /// <summary>
        /// Reads a scalar member value for the API. Enum values leave as int, and references to
        /// other model objects are converted to ApiObjectData, so only plain data goes out.
        /// </summary>
        protected override bool GetValue(
            byte index,
            out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // The two-argument Match tests an interface member as seen on the element meta type.
            // Members declared on Meta.Element itself, such as OwnerGroup, use the one-argument
            // form.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Element, index))
            {
                value = Element.Name;
                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Element, index))
            {
                value = Element.Description;
                return true;
            }

            if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Element, index))
            {
                value = Element.UniqueId;
                return true;
            }

            // Reads the owner group. OwnerBaseGroup below reads the member of the same purpose
            // declared on the base-group-member interface, and both can be written through
            // SetValue.
            if (Meta.Element.OwnerGroup.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Element.OwnerGroup);
                return true;
            }

            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Element, index))
            {
                value = ObjectManager.GetApiObjectData(Element.OwnerBaseGroup);
                return true;
            }

            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Element, index))
            {
                value = ObjectManager.GetApiObjectData(Element.TileImage);
                return true;
            }

            // Applicability leaves as int; SetValue unboxes the incoming value directly to
            // Applicability.
            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Element, index))
            {
                value = (int)Element.Applicability;
                return true;
            }

            if (Meta.IntfLinkable.LinkedElement.Match(Meta.Element, index))
            {
                value = ObjectManager.GetApiObjectData(Element.LinkedElement);
                return true;
            }

            if (Meta.IntfSerialNumberOwner.SerialNumbers.Match(Meta.Element, index))
            {
                value = ObjectManager.GetApiObjectData(Element.SerialNumbers);
                return true;
            }

            if (Meta.IntfAbleToBeFavorite.IsInFavorites.Match(Meta.Element, index))
            {
                value = Element.IsInFavorites;
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Element, index))
            {
                value = Element.Id;
                return true;
            }

            // Members such as TileImage, LinkedElement, SerialNumbers, IsInFavorites and Id can be
            // read here but have no branch in SetValue, so writes to them fall through to false
            // there.
            return false;
        }

        /// <summary>
        /// Writes a member coming from the API. Each branch casts the boxed value to the member's
        /// type, compares it with the current value, and assigns only when they differ; a matching
        /// value still counts as handled and returns true.
        /// </summary>
        protected override bool SetValue(
            byte index,
            object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Element, index))
            {
                // String comparison with != is ordinal and case-sensitive, so a name differing
                // only in letter case is still written.
                string currentPropValue = Element.Name;
                var propValue = (string)value;
                if (currentPropValue != propValue)
                {
                    Element.Name = propValue;
                }

                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Element, index))
            {
                string currentPropValue = Element.Description;
                var propValue = (string)value;
                if (currentPropValue != propValue)
                {
                    Element.Description = propValue;
                }

                return true;
            }

            if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Element, index))
            {
                string currentPropValue = Element.UniqueId;
                var propValue = (string)value;
                if (currentPropValue != propValue)
                {
                    Element.UniqueId = propValue;
                }

                return true;
            }

            // Reference members arrive as ApiObjectData and are resolved through ObjectManager;
            // data that does not resolve yields null, which is then compared and possibly assigned
            // like any other value.
            if (Meta.Element.OwnerGroup.Match(index))
            {
                IGroup currentPropValue = Element.OwnerGroup;
                // The cast assumes the boxed value is ApiObjectData (or null); any other type
                // throws InvalidCastException before the comparison.
                IGroup propValue = ObjectManager.GetObjectImpl<IGroupImpl>((ApiObjectData)value, true)?.Group;
                if (currentPropValue != propValue)
                {
                    Element.OwnerGroup = propValue;
                }

                return true;
            }

            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Element, index))
            {
                IBaseGroup currentPropValue = Element.OwnerBaseGroup;
                IBaseGroup propValue = ObjectManager.GetObjectImpl<IBaseGroupImpl>((ApiObjectData)value, true)?.BaseGroup;
                if (currentPropValue != propValue)
                {
                    Element.OwnerBaseGroup = propValue;
                }

                return true;
            }

            // Unboxing requires the boxed value to be an Applicability or its underlying integer
            // type; a value of another type throws InvalidCastException.
            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Element, index))
            {
                Applicability currentPropValue = Element.Applicability;
                var propValue = (Applicability)value;
                if (currentPropValue != propValue)
                {
                    Element.Applicability = propValue;
                }

                return true;
            }

            // Only six members are writable through this method: Name, Description, UniqueId,
            // OwnerGroup, OwnerBaseGroup and Applicability.
            return false;
        }

        /// <summary>
        /// Translates a change notification from the wrapped element into an API property event, so
        /// subscribers of the matching meta member hear about the change.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(
            Common.Subscriptions.IPublisher publisher,
            string propertyName)
        {
            // The base processes the notification first; this method then adds events only for the
            // element members it knows.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Names outside these cases are ignored here; anything the base class did not cover
            // produces no event.
            switch (propertyName)
            {
                case nameof(IElement.Name):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfAbleToHaveChangeableName.Name);
                    break;
                case nameof(IElement.Description):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfAbleToHaveDescription.Description);
                    break;
                case nameof(IElement.UniqueId):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfAbleToHaveUniqueId.UniqueId);
                    break;
                case nameof(IElement.OwnerGroup):
                    // OwnerGroup is the only case that uses the single-argument overload, since it
                    // is declared on Meta.Element rather than on a shared interface, consistent
                    // with its Match call in GetValue.
                    EnqueuePropertyEvent(Meta.Element.OwnerGroup);
                    break;
                case nameof(IElement.OwnerBaseGroup):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfBaseGroupMember.OwnerBaseGroup);
                    break;
                case nameof(IElement.TileImage):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfPropertyOwner.TileImage);
                    break;
                case nameof(IElement.Applicability):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfApplicableApiObject.Applicability);
                    break;
                case nameof(IElement.LinkedElement):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfLinkable.LinkedElement);
                    break;
                case nameof(IElement.SerialNumbers):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfSerialNumberOwner.SerialNumbers);
                    break;
                case nameof(IElement.IsInFavorites):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfAbleToBeFavorite.IsInFavorites);
                    break;
                case nameof(IElement.Id):
                    EnqueuePropertyEvent(Meta.Element, Meta.IntfAbleToHaveId.Id);
                    break;
            }
        }

        #region implementation details

        /// <summary>
        /// Reads parameter 0 again, this time as a concrete PropertyDefinitionImpl, and steps down
        /// to its wrapper-level definition; if parameter 0 is absent or not of that type, null is
        /// returned.
        /// </summary>
        private Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            IPropertyDefinition propertyDefinition =
                operationImpl.GetParamImpl<PropertyDefinitionImpl>(0)?.PropertyDefinition;
            return propertyDefinition?.WrapperPropertyDefinition;
        }

        #endregion

        #region IElementImpl

        /// <summary>
        /// Model-side owner views are taken from WrapperElement, the lower-level object, rather
        /// than from the API element.
        /// </summary>
        public Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner => Element.WrapperElement;

        public Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner => Element.WrapperElement;

        /// <summary>
        /// Returns the property collection already registered under collectionId when there is one;
        /// otherwise it creates a new collection for this element with that identifier.
        /// </summary>
        public PropertyCollectionImpl GetDefaultOwnerProperties(
            ApiObjectIdentifier collectionId)
        {
            return ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId)
                ?? new PropertyCollectionImpl(
                    ObjectManager,
                    this,
                    Element,
                    collectionId);
        }

        /// <summary>
        /// The two true arguments are passed to GetProperty on the temporary owner-properties set
        /// obtained by GetTemporalOwnerProperties.
        /// </summary>
        public Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(
            Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier)
        {
            return GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);
        }

        /// <summary>
        /// Asks the wrapper element for its owner properties with true; every GetProperty call goes
        /// through here and requests a fresh set each time.
        /// </summary>
        public Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties GetTemporalOwnerProperties()
        {
            return Element.WrapperElement.GetOwnerProperties(true);
        }

        /// <summary>
        /// Returns true when an element other than this one already has exactly the given name. It
        /// first tries the full-text index and returns early on a hit; if the index is unusable or
        /// finds nothing, it always runs a direct property search as well.
        /// </summary>
        public bool CheckSimilarName(string name)
        {
            IPropertiesModelRegistry propertiesModelRegistry = ObjectManager.PropertiesModelRegistry;

            // The index can be used only if the element concept has a property source for the name
            // definition and that source is marked indexable.
            Wrapper.Properties.Extensions.Model.Concepts.IConcept concept = propertiesModelRegistry.ConceptsPackageRegistry.ElementConcept;
            Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties.IStringPropertyDefinition propertyDefinition =
                propertiesModelRegistry.PropertyDefinitionsPackageRegistry.NamePropDef;
            Wrapper.Properties.Extensions.Model.Concepts.Customizing.IConceptPropertySource cps =
                concept.GetConceptPropertySource(propertyDefinition.Code);

            if (cps != null && cps.IsIndexable)
            {
                FullTextSearchEngineImpl fullTextSearchEngine = ObjectManager.SearchEngineImpl;

                // The engine may be missing or not yet initialized; in both cases the full-text
                // step is skipped and only the property search below decides.
                if (fullTextSearchEngine != null && fullTextSearchEngine.Initialized)
                {
                    // The full-text scope returns groups of element hits, which are flattened. A
                    // hit counts only if it carries the name property source, belongs to another
                    // owner, and has exactly the same name; the name check must be exact because
                    // full-text matching can return hits whose names differ.
                    if (fullTextSearchEngine.GetFullTextSearchScope(name)
                        .GetScopeItems<Wrapper.Properties.Extensions.Model.StandardReferences.IElement>(new ScopeTemporaryCacheInformation())
                        .SelectMany(t => t)
                        .Any(
                            t =>
                                t.PropertyQualifiers.Contains(cps) &&
                                t.PropertyOwner != Element.WrapperElement && ((Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName)t.PropertyOwner).Name == name))
                    {
                        return true;
                    }
                }
            }

            // Fallback search over element objects whose name property equals the given string,
            // passed as a string value proxy. The scope is disposed by the using block once the
            // search ends.
            using (PropertyConditionScope scope = propertiesModelRegistry.SearchPackageRegistry.SearchObjects(
                propertiesModelRegistry.ConceptsPackageRegistry.ElementConcept,
                propertiesModelRegistry.PropertyDefinitionsPackageRegistry.NamePropDef,
                null,
                1,
                0,
                new Wrapper.Common.Extensions.Model.MetaInformation.StringPropertyValueProxy(name, propertiesModelRegistry.CommonModelRegistry),
                false))
            {
                // Any result whose owner is not this element's wrapper counts as a duplicate, so
                // an element that only finds itself is not reported as similar.
                return scope.Search<Wrapper.Properties.Extensions.Model.StandardReferences.IElement>(new ScopeTemporaryCacheInformation())
                    .Any(t => !(t.PropertyOwner == Element.WrapperElement));
            }
        }

        #endregion
    }
}

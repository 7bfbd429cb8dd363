/*
 * Exposes one model concept to API callers by dispatching on a byte member index.
 * ExecuteOperation, GetMemberCollection, GetValue, SetValue and ExecuteOperationManualRealization
 * each let the base ModelObjectImpl try first. If the base declines, they compare the index
 * against Meta descriptors and, on a match, read positional parameters, unwrap any Impl arguments
 * to their model objects, call the concept, and convert model results to API data through
 * ObjectManager. ProcessPropertyChangedEvent works the other way, turning the concept's
 * property-change notifications into queued API property events. The interface-typed properties
 * all return the same Concept instance, seen through different interfaces.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Each instance wraps one concept, and every handler below reaches the model through the
    /// Concept property set in the constructor.
    /// </summary>
    internal class ConceptImpl : ModelObjectImpl,
        IConceptImpl
    {
        /// <summary>
        /// Passes Meta.Concept to the base as the type descriptor and keeps the concept in a typed
        /// property, so the handlers need no casts.
        /// </summary>
        internal ConceptImpl(ObjectManager objectManager, IConcept fullMdmConcept)
            : base(objectManager, Meta.Concept, fullMdmConcept, true)
        {
            Concept = fullMdmConcept;
        }

        public IConcept Concept { get; }
        /// <summary>
        /// These properties hand out the single Concept reference under each interface it
        /// implements, rather than separate objects.
        /// </summary>
        public IAbleToHaveChangeableName AbleToHaveChangeableName => Concept;
        public IAbleToHaveDescription AbleToHaveDescription => Concept;
        /// <summary>
        /// The explicit cast selects the Api namespace's IAbleToHaveId; the runtime throws
        /// InvalidCastException if the concept does not implement that interface.
        /// </summary>
        public IAbleToHaveId AbleToHaveId => (Welletec.Polynom.Api.IAbleToHaveId)Concept;
        public IAbleToHaveName AbleToHaveName => Concept;
        public IAbsoluteCodeableApiObject AbsoluteCodeableApiObject => Concept;
        public ICodeableApiObject CodeableApiObject => Concept;
        public IContract Contract => Concept;
        public IDeleteableApiObject DeleteableApiObject => Concept;

        /// <summary>
        /// Base operations are tried first, so a branch here runs only for indexes the base did not
        /// handle. Each branch reads parameters by position (GetParam 0, 1, ...) in the order of
        /// the operation's signature and answers through ReturnResult or ReturnVoid.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.Concept.GetConceptPropertySourceByPropDefCode.Match(index))
            {
                // The property definition code is the only parameter, and the model result is
                // converted to API object data before it is returned.
                var propDefCode = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Concept.GetConceptPropertySource(propDefCode)));
            }

            if (Meta.IntfContract.GetPropertySourceByPropDefCode.Match(index))
            {
                var propDefCode = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Concept.GetPropertySource(propDefCode)));
            }
            if (Meta.Concept.GetConceptPropertySourceByPropertyDefinition.Match(index))
            {
                // GetParamImpl yields the Impl wrapper and EnsureValidOrNull checks it before use.
                // The null-conditional access passes null on to the concept when the argument is
                // null.
                var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                propertyDefinitionImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData
                    (Concept.GetConceptPropertySource(propertyDefinitionImpl?.PropertyDefinition)));
            }

            if (Meta.Concept.CreateSubConceptByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
            {
                var name = operationImpl.GetParam<string>(0);
                var code = operationImpl.GetParam<string>(1);
                var description = operationImpl.GetParam<string>(2);
                // The id is optional (Guid?). The storage type arrives as a byte and is cast
                // straight to ObjectStorageType, so byte 1 becomes the enum member whose value is
                // 1.
                var id = operationImpl.GetParam<Guid?>(3);
                var storageType = operationImpl.GetParam<byte>(4);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Concept.CreateSubConcept(name, code, description, id, (ObjectStorageType)storageType)));
            }

            if (Meta.IntfContract.CanCreatePropertySourceByDefinitionAndLinkDefinitionEnd.Match(index))
            {
                // Yes/no query: the bool from CanCreatePropertySource is returned as is, with no
                // ObjectManager conversion, unlike the create branches.
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definitionImpl.EnsureValidOrNull();
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(1);
                linkDefinitionEndImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(Concept.CanCreatePropertySource(definitionImpl?.PropertyDefinition, linkDefinitionEndImpl?.LinkDefinitionEnd));
            }

            if (Meta.IntfContract.CreatePropertySourceByDefinitionAndIdAndStorageType.Match(index))
            {
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definitionImpl.EnsureValidOrNull();
                var id = operationImpl.GetParam<Guid?>(1);
                var storageType = operationImpl.GetParam<byte>(2);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData
                    (Concept.CreatePropertySource(definitionImpl?.PropertyDefinition, id,
                        (ObjectStorageType)storageType)));
            }

            // This overload is told apart from the previous one by its meta descriptor, not by
            // argument types; here parameter 1 is the link definition end and the id and storage
            // type move to positions 2 and 3.
            if (Meta.IntfContract.CreatePropertySourceByDefinitionAndLinkDefinitionEndAndIdAndStorageType.Match(index))
            {
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definitionImpl.EnsureValidOrNull();
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(1);
                linkDefinitionEndImpl.EnsureValidOrNull();
                var id = operationImpl.GetParam<Guid?>(2);
                var storageType = operationImpl.GetParam<byte>(3);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData
                    (Concept.CreatePropertySource(definitionImpl?.PropertyDefinition, linkDefinitionEndImpl?.LinkDefinitionEnd, id,
                        (ObjectStorageType)storageType)));
            }

            if (Meta.IntfContract.CreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySourceAndIdAndStorageType.Match(index))
            {
                // Here parameter 0 is the link definition end and parameter 1 the linked concept
                // property source, both unwrapped to their model objects before the call.
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                linkDefinitionEndImpl.EnsureValidOrNull();
                var linkedConceptPropertySourceImpl = operationImpl.GetParamImpl<ConceptPropertySourceImpl>(1);
                linkedConceptPropertySourceImpl.EnsureValidOrNull();
                var id = operationImpl.GetParam<Guid?>(2);
                var storageType = operationImpl.GetParam<byte>(3);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData
                    (Concept.CreatePropertySource(linkDefinitionEndImpl?.LinkDefinitionEnd,
                        linkedConceptPropertySourceImpl?.ConceptPropertySource, id,
                        (ObjectStorageType)storageType)));
            }
            if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
            {
                // The object type number is mapped to a runtime type by ObjectManager. Reflection
                // then takes the first public method named GetEnumerable on the concept's runtime
                // type, closes it over that type and invokes it with no arguments.
                var objectType = operationImpl.GetParam<Int32>(0);
                var objectTypeTET = ObjectManager.GetTypeFromObjectType((ObjectType)objectType);
                var itemsObject = Concept.GetType().GetMethods().First(x => x.Name == "GetEnumerable")
                    .MakeGenericMethod(objectTypeTET)
                    .Invoke(Concept, new object[] { });
                // The returned sequence must be castable to IEnumerable<IPropertyOwner>, or the
                // cast throws. The enumerator is built over the wrapper concept, and the
                // operation's result is the bool from a single MoveNext call.
                var directEnumerator =
                    ObjectManager.CreateScopeEnumerator(Concept.WrapperConcept, (IEnumerable<IPropertyOwner>)itemsObject);
                return operationImpl.ReturnResult(directEnumerator.MoveNext());
            }
            if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
            {
                // The simplify flag is forwarded unchanged, and items are requested with
                // IPropertyOwner as the type argument.
                var simplify = operationImpl.GetParam<bool>(0);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
                    Concept.GetPropertyOwnerScopeItems<IPropertyOwner>(simplify)));
            }
            if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
            {
                // Except, Intersect and Union share this shape: unwrap the other scope, combine it
                // with the concept viewed as a scope, and return the resulting scope as API data.
                var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scopeImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData
                (Concept.Except(scopeImpl?.PropertyOwnerScope)));
            }
            if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
            {
                var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scopeImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData
                (Concept.Intersect(scopeImpl?.PropertyOwnerScope)));
            }
            if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
            {
                var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scopeImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData
                (Concept.Union(scopeImpl?.PropertyOwnerScope)));
            }
            if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
            {
                var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scopeImpl.EnsureValidOrNull();
                // The options arrive as an Int32 and are cast to LinkedWithOptions without
                // translation.
                var linkedWithOptions = operationImpl.GetParam<Int32>(1);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
                    Concept.LinkedWith(scopeImpl?.PropertyOwnerScope, (LinkedWithOptions)linkedWithOptions)));
            }

            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Void operations call the concept and then ReturnVoid, so no result value goes
                // back to the caller.
                Concept.Delete();
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfContract.DeletePropertySourceByPropertySource.Match(index))
            {
                var propertySourceImpl = operationImpl.GetParamImpl<PropertySourceImpl>(0);
                propertySourceImpl.EnsureValidOrNull();
                // The bool from DeletePropertySource is passed back directly, without conversion.
                return operationImpl.ReturnResult(Concept.DeletePropertySource(propertySourceImpl?.PropertySource));
            }
            if(Meta.Concept.DeleteWithSubConcepts.Match(index))
            {
                Concept.DeleteWithSubConcepts();
                return operationImpl.ReturnVoid();
            }
            // Tests whether the given property owner belongs to the concept viewed as a scope, and
            // returns that bool directly.
            if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
            {
                var propertyOwnerImpl = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                propertyOwnerImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(Concept.Contains(propertyOwnerImpl?.PropertyOwner));
            }
            if (Meta.IntfContract.CanCreatePropertySourceByDefinition.Match(index))
            {
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definitionImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(Concept.CanCreatePropertySource(definitionImpl?.PropertyDefinition));
            }
            if (Meta.IntfContract.CanCreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySource.Match(index))
            {
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                linkDefinitionEndImpl.EnsureValidOrNull();
                var linkedConceptPropertySourceImpl = operationImpl.GetParamImpl<ConceptPropertySourceImpl>(1);
                linkedConceptPropertySourceImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(Concept.CanCreatePropertySource(
                    linkDefinitionEndImpl?.LinkDefinitionEnd, linkedConceptPropertySourceImpl?.ConceptPropertySource));
            }
            if (Meta.Concept.GetConceptPropertySourceByPropertySource.Match(index))
            {
                var propertySourceImpl = operationImpl.GetParamImpl<PropertySourceImpl>(0);
                propertySourceImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Concept.GetConceptPropertySource(propertySourceImpl?.PropertySource)));
            }
            // Looks up the contract realization for the given property owner and converts it to
            // API data.
            if (Meta.IntfContract.GetContractRealizationByPropertyOwner.Match(index))
            {
                var propertyOwnerImpl = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                propertyOwnerImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Concept.GetContractRealization(propertyOwnerImpl?.PropertyOwner)));
            }
            if(Meta.Concept.IsKindOfByOtherConcept.Match(index))
            {
                // The other concept must itself be a ConceptImpl; its wrapped Concept is what
                // IsKindOf receives.
                var otherConceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                otherConceptImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(Concept.IsKindOf(otherConceptImpl?.Concept));
            }
            if (Meta.Concept.GetAppointedConceptByGroup.Match(index))
            {
                // The group is unwrapped to its model object, and the appointed concept found for
                // it is converted to API data.
                var groupImpl = operationImpl.GetParamImpl<GroupImpl>(0);
                groupImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Concept.GetAppointedConcept(groupImpl?.Group)));
            }
            if(Meta.IntfContract.GetContractPropertySourceByPropertySource.Match(index))
            {
                var propertySourceImpl = operationImpl.GetParamImpl<PropertySourceImpl>(0);
                propertySourceImpl.EnsureValidOrNull();
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData
                    (Concept.GetContractPropertySource(propertySourceImpl?.PropertySource)));
            }
            // This builds a collection of the requested type.
            // The collection identifier is read as parameter 1, after the type number in parameter
            // 0.
            if (Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
            {
                var objectType = operationImpl.GetParam<int>(0);
                // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
                // on the in-process object fails to load, its type's constraint missing).
                var id = operationImpl.GetParam<ApiObjectIdentifier>(1);
                return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)objectType, id));
            }

            // False tells the caller that neither the base nor any branch here matched the index.
            return false;
        }

        /// <summary>
        /// Each branch wraps one of the concept's member sequences in a CollectionImpl. The
        /// collection is owned by this object, tagged with collectionId and uses the properties
        /// model registry. The method returns the collection's IsAlive() result, not the collection
        /// itself.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index,
            ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;
            // AllPropertySources, ContractPropertySources and PropertySources are separate members
            // with separate indexes; the sequence served depends only on which descriptor matches.
            if (Meta.IntfContract.AllPropertySources.Match(index))
            {
                return
                    new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                        Concept.AllPropertySources, collectionId).IsAlive();
            }
            if (Meta.IntfContract.ContractPropertySources.Match(index))
            {
                return
                    new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                        Concept.ContractPropertySources, collectionId).IsAlive();
            }
            if (Meta.Concept.PropertySources.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    Concept.PropertySources, collectionId).IsAlive();
            }
            if (Meta.Concept.Appointers.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    Concept.Appointers, collectionId).IsAlive();
            }
            if (Meta.IntfLinkScope.LinkDefinitionEnds.Match(index))
            {
                return
                    new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                        Concept.LinkDefinitionEnds, collectionId).IsAlive();
            }
            if (Meta.Concept.SubConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    Concept.SubConcepts, collectionId).IsAlive();
            }
            if(Meta.Concept.ConceptPropertySources.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    Concept.ConceptPropertySources, collectionId).IsAlive();
            }
            if (Meta.Concept.AllSuperConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    Concept.AllSuperConcepts, collectionId).IsAlive();
            }
            if (Meta.Concept.AllSubConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    Concept.AllSubConcepts, collectionId).IsAlive();
            }
            
            
            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            // Members inherited from interfaces are matched with Meta.Concept as context, while
            // members Concept declares itself, such as SuperConcept, match on the index alone.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Concept, index))
            {
                value = Concept.Name;
                return true;
            }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.Concept, index))
            {
                value = Concept.Code;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Concept, index))
            {
                value = Concept.Description;
                return true;
            }
            if (Meta.Concept.SuperConcept.Match(index))
            {
                // SuperConcept is a model object, so it is converted to API data; the other values
                // are returned as they are.
                value = ObjectManager.GetApiObjectData(Concept.SuperConcept);
                return true;
            }
            if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.Concept, index))
            {
                value = Concept.AbsoluteCode;
                return true;
            }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Concept, index))
            {
                value = Concept.Id;
                return true;
            }
            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            // The incoming object is cast to string, so null is accepted and a non-string value
            // throws InvalidCastException. The setter runs only when the value differs by string
            // equality: setting Name "A" on a concept already named "A" writes nothing but still
            // returns true.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Concept, index))
            {
                var val = Concept.Name;
                var valueCasted = (string)value;
                if (val != valueCasted)
                    Concept.Name = valueCasted;
                return true;
            }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.Concept, index))
            {
                var val = Concept.Code;
                var valueCasted = (string)value;
                if (val != valueCasted)
                    Concept.Code = valueCasted;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Concept, index))
            {
                var val = Concept.Description;
                var valueCasted = (string)value;
                if (val != valueCasted)
                    Concept.Description = valueCasted;
                return true;
            }
            // Only Name, Code and Description are writable here. Every other index falls through
            // to false, including readable ones such as Id and AbsoluteCode.
            return false;
        }

        /// <summary>
        /// Base handling runs first. The changed wrapper property name then selects which meta
        /// member to enqueue, and names outside these cases queue nothing more.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                case nameof(IAbleToHaveChangeableName.Name):
                    EnqueuePropertyEvent(Meta.Concept, Meta.IntfAbleToHaveChangeableName.Name);
                    break;
                case nameof(ICodeableApiObject.Code):
                    EnqueuePropertyEvent(Meta.Concept, Meta.IntfCodeableApiObject.Code);
                    break;
                case nameof(IAbleToHaveDescription.Description):
                    EnqueuePropertyEvent(Meta.Concept, Meta.IntfAbleToHaveDescription.Description);
                    break;
                // SuperConcept is Concept's own member, so it is enqueued without the Meta.Concept
                // context argument, matching how GetValue matches it.
                case nameof(IConcept.SuperConcept):
                    EnqueuePropertyEvent(Meta.Concept.SuperConcept);
                    break;
                case nameof(IAbsoluteCodeableApiObject.AbsoluteCode):
                    EnqueuePropertyEvent(Meta.Concept, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode);
                    break;
                case nameof(IAbleToHaveId.Id):
                    EnqueuePropertyEvent(Meta.Concept, Meta.IntfAbleToHaveId.Id);
                    break;
            }
        }

        /// <summary>
        /// Statistic is materialized into an array, with each element converted separately through
        /// ObjectManager.
        /// </summary>
        public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperationManualRealization(operationImpl, index))
                return true;
            if (Meta.Concept.Statistic.Match(index))
            {
                var statistics = Concept.Statistic;
                return operationImpl.ReturnResult(statistics.Select(t => ObjectManager.GetApiObjectData(t)).ToArray());
            }
            return false;

        }

        /// <summary>
        /// PropertyOwnerScope and LinkScope are the concept itself, while ModelLinkScope exposes
        /// the wrapper-level link scope that the concept provides.
        /// </summary>
        public IPropertyOwnerScope PropertyOwnerScope => Concept;
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope ModelLinkScope => Concept.WrapperLinkScope;
        public ILinkScope LinkScope => Concept;
    }
}

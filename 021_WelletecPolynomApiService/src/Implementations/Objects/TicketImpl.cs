/*
 * Adapts a wrapped ticket object to the API's index-based protocol. Each request arrives as a byte
 * index, which is tested against metadata descriptors until one matches; the matching branch reads
 * positional parameters, calls the ticket and hands back the result. Operations go through
 * ExecuteOperation, child collections through GetMemberCollection, and scalar reads and writes
 * through GetValue and SetValue. Each of these four first offers the index to the base class and
 * returns false when nothing matches. Change notifications flow the other way:
 * ProcessPropertyChangedEvent turns the ticket's property names into metadata events, and the
 * helpers at the end reach the ticket's wrapper-level model through WrapperTicket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// API-side object for one ticket; it holds no state of its own beyond the ticket reference, so
    /// every read goes straight to the wrapped ticket.
    /// </summary>
    internal class TicketImpl : ModelObjectImpl, ITicketImpl
    {
        /// <summary>
        /// Registers with the base as a Meta.Ticket object over the same ticket instance that is
        /// then kept here under its specific type.
        /// </summary>
        internal TicketImpl(ObjectManager objectManager, ITicket fullMdmTicket)
            : base(objectManager, Meta.Ticket, fullMdmTicket, true)
        {
            // Kept separately from the base copy so every branch below can call ticket members
            // without casting.
            Ticket = fullMdmTicket;
        }

        /// <summary>
        /// Single source for every view, getter, setter and operation in this class; it is set once
        /// in the constructor and never replaced.
        /// </summary>
        public ITicket Ticket { get; }

        /// <summary>
        /// Each of these views returns the same ticket instance, typed as one capability interface;
        /// none of them copies or caches anything.
        /// </summary>
        public IPropertyOwner PropertyOwner => Ticket;

        public IPropertyValueOwner PropertyValueOwner => Ticket;

        public IAbleToHaveChangeableName AbleToHaveChangeableName => Ticket;

        public IAbleToHaveDescription AbleToHaveDescription => Ticket;

        public IAbleToHaveId AbleToHaveId => Ticket;

        public IAbleToHaveName AbleToHaveName => Ticket;

        public IDeleteableApiObject DeleteableApiObject => Ticket;

        public IFilesOwner FilesOwner => Ticket;

        public ITicketMessagesOwner TicketMessagesOwner => Ticket;

        /// <summary>
        /// The explicit cast is checked each time this property is read, so a ticket object that
        /// does not implement this interface throws InvalidCastException at that point rather than
        /// at construction.
        /// </summary>
        public IToastPublisher ToastPublisher => (Welletec.Polynom.Api.IToastPublisher)Ticket;

        /// <summary>
        /// Dispatches one operation request by index and returns true once a branch has produced a
        /// result or a void reply. Parameters are read by position, so index 0, 1, 2 must match the
        /// order the metadata descriptor defines. Branches that return objects convert them with
        /// ObjectManager.GetApiObjectData, while booleans and strings are returned as they are.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Base-class operations are tried first, so an index the base handles never reaches
            // the ticket-specific branches below.
            if (base.ExecuteOperation(operationImpl, index)) return true;
            // The protection value is sent as its byte value; the narrowing cast is unchecked, so
            // it relies on the enum fitting in a byte.
            if (Meta.IntfPropertyOwner.GetProtection.Match(index)) return operationImpl.ReturnResult((byte)Ticket.GetProtection());
            if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
            {
                // The null-conditional means an absent context group passes null on to the helper
                // instead of failing here.
                var p1 = operationImpl.GetParamImpl<IBaseGroupImpl>(0)?.EnsureValidOrNull("contextGroup");
                // Options travel as an int and are cast back to the flags enum; unknown bits pass
                // through unchanged.
                var p2 = (PropertyCollectionOptions)operationImpl.GetParam<int>(1);
                var p3 = operationImpl.GetParam<ApiObjectIdentifier>(2);
                // The third parameter is the identifier the resulting collection will be
                // registered under, and it is passed to the helper along with this object and the
                // ticket.
                var result = PropertyCollectionHelper.GetProperties(this, Ticket, ObjectManager, p3, p1?.BaseGroup, p2);
                return operationImpl.ReturnResult(result);
            }
            // Same parameter layout as the previous branch; only the helper differs, restricting
            // results to the given context group.
            if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IBaseGroupImpl>(0)?.EnsureValidOrNull("contextGroup");
                var p2 = (PropertyCollectionOptions)operationImpl.GetParam<int>(1);
                var p3 = operationImpl.GetParam<ApiObjectIdentifier>(2);
                var result = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(this, Ticket, ObjectManager, p3, p1?.BaseGroup, p2);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
            {
                // A missing definition is passed as null, so how a null is handled is left to the
                // ticket's CreateOwnProperty.
                var p1 = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0)?.EnsureValidOrNull("propertyDefinition");
                Ticket.CreateOwnProperty(p1?.PropertyDefinition);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
            {
                // Bulk variant: the definitions arrive as a collection of API object data rather
                // than as resolved implementation objects.
                var p = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
                var p1 = new List<IPropertyDefinition>();
                // A null collection leaves the list empty, so CreateOwnProperties is still called,
                // with an empty sequence.
                if (p != null)
                    foreach (var item in p)
                    {
                        // Items that do not resolve to a property-definition impl contribute null
                        // here instead of throwing.
                        p1.Add(ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(item)?.PropertyDefinition);
                    }
                // Nulls are dropped before the call; for example, three items with one unresolved
                // yield two definitions. The Where is lazy and is enumerated by
                // CreateOwnProperties.
                var p2 = p1.Where(item => item != null);
                Ticket.CreateOwnProperties(p2);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0)?.EnsureValidOrNull("propertyDefinition");
                var result = Ticket.DeleteOwnProperty(p1?.PropertyDefinition);
                return operationImpl.ReturnResult(result);
            }
            // Assigns a value under a definition and contract and returns the resulting object as
            // API data.
            if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0)?.EnsureValidOrNull("definition");
                var p2 = operationImpl.GetParamImpl<IContractImpl>(1)?.EnsureValidOrNull("contract");
                // Stays null when no value data is supplied, and the ticket receives null as the
                // value.
                IPropertyValueData p3 = null;
                var p = operationImpl.GetParam<ApiPropValueData>(2);
                if (p != null)
                {
                    // The value proxy is built against the wrapper form of the same definition
                    // passed as parameter 0 (see GetWrapperPropertyDefinition).
                    var id = PropertyValueImpl.CreatePropertyValueProxy(
                        ObjectManager,
                        GetWrapperPropertyDefinition(operationImpl),
                        p);
                    // The second argument records whether the incoming data actually carries a
                    // value; hash and signature are forwarded from the request unchanged.
                    p3 = ObjectManager.FullMdmFactory.CreatePropertyValueData(id, p.ValueData != null, p.Hash.Hash, p.Hash.Signature);
                }
                // AssignPropertyValue's return object is converted to API data before it is
                // returned.
                var result = ObjectManager.GetApiObjectData(Ticket.AssignPropertyValue(p1?.PropertyDefinition, p2?.Contract, p3));
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.Evaluate.Match(index))
            {
                Ticket.Evaluate();
                return operationImpl.ReturnVoid();
            }
            // Builds the candidate value the same way as the assign branch, but only asks whether
            // it would be unique; nothing is assigned.
            if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0)?.EnsureValidOrNull("definition");
                var p2 = operationImpl.GetParamImpl<IContractImpl>(1)?.EnsureValidOrNull("contract");
                IPropertyValueData p3 = null;
                var p = operationImpl.GetParam<ApiPropValueData>(2);
                if (p != null)
                {
                    var id = PropertyValueImpl.CreatePropertyValueProxy(
                        ObjectManager,
                        GetWrapperPropertyDefinition(operationImpl),
                        p);
                    p3 = ObjectManager.FullMdmFactory.CreatePropertyValueData(id, p.ValueData != null, p.Hash.Hash, p.Hash.Signature);
                }
                // The boolean comes straight from the ticket and is returned without conversion.
                var result = Ticket.IsValueValidByUniqueness(p1?.PropertyDefinition, p2?.Contract, p3);
                return operationImpl.ReturnResult(result);
            }
            // Creates an attachment from a name and raw bytes and returns the new file object as
            // API data.
            if (Meta.IntfFilesOwner.CreateFileByNameAndBodyAndId.Match(index))
            {
                var p1 = operationImpl.GetParam<string>(0);
                var p2 = operationImpl.GetParam<byte[]>(1);
                // The id is nullable, so callers may omit it and leave the choice of identifier to
                // CreateFile.
                var p3 = operationImpl.GetParam<Guid?>(2);
                var result = ObjectManager.GetApiObjectData(Ticket.CreateFile(p1, p2, p3));
                return operationImpl.ReturnResult(result);
            }
            // Realizing returns the new realization object, while derealizing below returns the
            // ticket's raw result.
            if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IContractImpl>(0)?.EnsureValidOrNull("contract");
                var result = ObjectManager.GetApiObjectData(Ticket.RealizeContract(p1?.Contract));
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IContractImpl>(0)?.EnsureValidOrNull("contract");
                var result = Ticket.DerealizeContract(p1?.Contract);
                return operationImpl.ReturnResult(result);
            }
            // Void reply; the contract property source may be null when the parameter is absent.
            if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0)?.EnsureValidOrNull("contractPropertySource");
                Ticket.AddDynamicProperty(p1?.ContractPropertySource);
                return operationImpl.ReturnVoid();
            }
            // Assigns the accountable user with a comment. The user is unwrapped from its
            // UserImpl, and EnsureValidOrNull takes the validity check name "valueImpl".
            if (Meta.Ticket.SetCurrentAccountableUserByValueAndComment.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<UserImpl>(0).EnsureValidOrNull("valueImpl")?.User;
                var p2 = operationImpl.GetParam<string>(1);
                Ticket.SetCurrentAccountableUser(p1, p2);
                return operationImpl.ReturnVoid();
            }
            // Both parameters are plain strings passed through unchanged: the new location first,
            // then the comment.
            if (Meta.Ticket.SetObjectLocationByNewObjectLocationAndComment.Match(index))
            {
                var p1 = operationImpl.GetParam<string>(0);
                var p2 = operationImpl.GetParam<string>(1);
                Ticket.SetObjectLocation(p1, p2);
                return operationImpl.ReturnVoid();
            }
            if (Meta.Ticket.ReportToAdministratorByReportMessage.Match(index))
            {
                var p1 = operationImpl.GetParam<string>(0);
                Ticket.ReportToAdministrator(p1);
                return operationImpl.ReturnVoid();
            }
            // The two flags are read in order as parameters 2 and 3 and passed to
            // SetStructureItemLocation in the same order, after the location and comment.
            if (Meta.Ticket.SetStructureItemLocationByNewStructureItemLocationAndCommentAndIsNeededToResetExecutorsAndIsNeededToResetApprovers.Match(index))
            {
                var p1 = operationImpl.GetParam<string>(0);
                var p2 = operationImpl.GetParam<string>(1);
                var p3 = operationImpl.GetParam<bool>(2);
                var p4 = operationImpl.GetParam<bool>(3);
                Ticket.SetStructureItemLocation(p1, p2, p3, p4);
                return operationImpl.ReturnVoid();
            }
            if (Meta.Ticket.AddApprovementStage.Match(index))
            {
                Ticket.AddApprovementStage();
                return operationImpl.ReturnVoid();
            }
            // Same as the context-group overload but without a group, so the options move to
            // position 0 and the collection identifier to position 1.
            if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
            {
                var p1 = (PropertyCollectionOptions)operationImpl.GetParam<int>(0);
                var p2 = operationImpl.GetParam<ApiObjectIdentifier>(1);
                var result = PropertyCollectionHelper.GetProperties(this, Ticket, ObjectManager, p2, p1);
                return operationImpl.ReturnResult(result);
            }
            // The Can*, Realizes and IsValueValid queries only read the ticket; their booleans are
            // returned directly.
            if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IContractImpl>(0)?.EnsureValidOrNull("contract");
                var canRealize = Ticket.CanRealizeContract(p1?.Contract);
                return operationImpl.ReturnResult(canRealize);
            }
            if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IContractImpl>(0)?.EnsureValidOrNull("contract");
                var result = Ticket.CanDerealizeContract(p1?.Contract);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IContractImpl>(0)?.EnsureValidOrNull("contract");
                var result = Ticket.Realizes(p1?.Contract);
                return operationImpl.ReturnResult(result);
            }
            // Looks up a value by property definition code string and returns it as API data.
            if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
            {
                var p1 = operationImpl.GetParam<string>(0);
                var result = ObjectManager.GetApiObjectData(Ticket.GetPropertyValue(p1));
                return operationImpl.ReturnResult(result);
            }
            // Overload by code plus an optional contract; the boolean is forwarded as the third
            // argument.
            if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
            {
                var p1 = operationImpl.GetParam<string>(0);
                var p2 = operationImpl.GetParamImpl<IContractImpl>(1)?.EnsureValidOrNull("contract");
                var p3 = operationImpl.GetParam<bool>(2);
                var result = ObjectManager.GetApiObjectData(Ticket.GetProperty(p1, p2?.Contract, p3));
                return operationImpl.ReturnResult(result);
            }
            // Overload by a qualifier object instead of a code string.
            if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0)?.EnsureValidOrNull("propertyQualifier");
                var p2 = operationImpl.GetParam<bool>(1);
                var result = ObjectManager.GetApiObjectData(Ticket.GetProperty(p1?.PropertyQualifier, p2));
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<IContractImpl>(0)?.EnsureValidOrNull("contract");
                var result = ObjectManager.GetApiObjectData(Ticket.GetContractRealization(p1?.Contract));
                return operationImpl.ReturnResult(result);
            }
            // Adds a comment message to the ticket and returns the created comment as API data.
            if (Meta.IntfTicketMessagesOwner.CreateCommentByBody.Match(index))
            {
                var p1 = operationImpl.GetParam<string>(0);
                var result = ObjectManager.GetApiObjectData(Ticket.CreateComment(p1));
                return operationImpl.ReturnResult(result);
            }
            // Revoke takes a comment and returns nothing to the caller.
            if (Meta.Ticket.RevokeByComment.Match(index))
            {
                var p1 = operationImpl.GetParam<string>(0);
                Ticket.Revoke(p1);
                return operationImpl.ReturnVoid();
            }
            // The subscriber branches share one pattern: unwrap the user from UserImpl, then call
            // the matching ticket method with it.
            if (Meta.Ticket.AddSubscriberByUser.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<UserImpl>(0).EnsureValidOrNull("userImpl")?.User;
                Ticket.AddSubscriber(p1);
                return operationImpl.ReturnVoid();
            }
            if (Meta.Ticket.RemoveSubscriberByUser.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<UserImpl>(0).EnsureValidOrNull("userImpl")?.User;
                Ticket.RemoveSubscriber(p1);
                return operationImpl.ReturnVoid();
            }
            if (Meta.Ticket.IsSubscribedByUserByUser.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<UserImpl>(0).EnsureValidOrNull("userImpl")?.User;
                var result = Ticket.IsSubscribedByUser(p1);
                return operationImpl.ReturnResult(result);
            }
            // Sets the unread flag for a specific user, whereas the IsUnread value in SetValue
            // refers to the current user.
            if (Meta.Ticket.SetIsUnreadForByUserAndValue.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<UserImpl>(0).EnsureValidOrNull("userImpl")?.User;
                var p2 = operationImpl.GetParam<bool>(1);
                Ticket.SetIsUnreadFor(p1, p2);
                return operationImpl.ReturnVoid();
            }
            if (Meta.Ticket.IsUnreadForByUser.Match(index))
            {
                var p1 = operationImpl.GetParamImpl<UserImpl>(0).EnsureValidOrNull("userImpl")?.User;
                var result = Ticket.IsUnreadFor(p1);
                return operationImpl.ReturnResult(result);
            }
            // Deletes the wrapped ticket itself; this object is not removed here.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                Ticket.Delete();
                return operationImpl.ReturnVoid();
            }
            // No descriptor matched, so the caller learns that this index is not an operation of a
            // ticket.
            return false;
        }

        /// <summary>
        /// Opens a child collection by index. Each branch wraps the ticket's live collection in a
        /// CollectionImpl bound to this object, the properties model registry and the requested
        /// collection identifier, and returns whether that wrapper is alive.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            // Base collections take precedence, as in the other dispatch methods.
            if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;
            if (Meta.Ticket.BusinessProcessDisplayItems.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.BusinessProcessDisplayItems, collectionId).IsAlive();
            if (Meta.IntfTicketMessagesOwner.Messages.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.Messages, collectionId).IsAlive();
            if (Meta.Ticket.Comments.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.Comments, collectionId).IsAlive();
            if (Meta.Ticket.SystemEvents.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.SystemEvents, collectionId).IsAlive();
            if (Meta.IntfFilesOwner.Files.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.Files, collectionId).IsAlive();
            if (Meta.IntfPropertyOwner.AllContracts.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.AllContracts, collectionId).IsAlive();
            if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.InheritedConcepts, collectionId).IsAlive();
            if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.AutoAppointedConcepts, collectionId).IsAlive();
            // Properties are the one collection that is not a plain CollectionImpl; the helper
            // builds the property collection for this owner.
            if (Meta.IntfPropertyOwner.Properties.Match(index)) return PropertyCollectionHelper.GetPropertyCollectionImpl(ObjectManager, this, Ticket, collectionId).IsAlive();
            if (Meta.IntfPropertyOwner.Scopes.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.Scopes, collectionId).IsAlive();
            // The && means the collection is only constructed when the index matches; otherwise
            // the method returns false without allocating anything.
            return Meta.IntfPropertyOwner.RealizedContracts.Match(index) && new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Ticket.RealizedContracts, collectionId).IsAlive();
        }

        /// <summary>
        /// Reads a scalar by index into value and returns true when handled. On false, value keeps
        /// whatever the base call left in it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            // Base values win, and when the base handles the index the out value is already set.
            if (base.GetValue(index, out value)) return true;
            // Members declared on the ticket use the one-argument Match. Members taken from shared
            // interfaces (Intf...) use the two-argument form with Meta.Ticket.
            if (Meta.Ticket.Commands.Match(index))
            {
                // The command sequence is copied into a list before conversion, so the returned
                // data is a snapshot taken at read time.
                value = ObjectManager.GetApiObjectDataList(Ticket.Commands.ToList());
                return true;
            }
            // Object-valued members such as the tile image, creator and accountable user are
            // converted to API data, not returned as raw objects.
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Ticket, index))
            {
                value = ObjectManager.GetApiObjectData(Ticket.TileImage);
                return true;
            }
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Ticket, index))
            {
                value = Ticket.Name;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Ticket, index))
            {
                value = Ticket.Description;
                return true;
            }
            // Enum members (Status, Priority, Nature) are sent as byte values, matching the byte
            // cast used for protection in ExecuteOperation.
            if (Meta.Ticket.Status.Match(index))
            {
                value = (byte)Ticket.Status;
                return true;
            }
            if (Meta.Ticket.Priority.Match(index))
            {
                value = (byte)Ticket.Priority;
                return true;
            }
            if (Meta.Ticket.Creator.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Ticket.Creator);
                return true;
            }
            if (Meta.Ticket.CurrentAccountableUser.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Ticket.CurrentAccountableUser);
                return true;
            }
            // Dates are returned boxed as the ticket provides them, with no conversion.
            if (Meta.Ticket.DateOfCreation.Match(index))
            {
                value = Ticket.DateOfCreation;
                return true;
            }
            if (Meta.Ticket.DateOfCompletion.Match(index))
            {
                value = Ticket.DateOfCompletion;
                return true;
            }
            if (Meta.Ticket.DateOfStart.Match(index))
            {
                value = Ticket.DateOfStart;
                return true;
            }
            if (Meta.Ticket.PlannedDateOfCompletion.Match(index))
            {
                value = Ticket.PlannedDateOfCompletion;
                return true;
            }
            if (Meta.Ticket.Number.Match(index))
            {
                value = Ticket.Number;
                return true;
            }
            if (Meta.Ticket.CanEditStructureItemLocation.Match(index))
            {
                value = Ticket.CanEditStructureItemLocation;
                return true;
            }
            if (Meta.Ticket.StructureItemLocation.Match(index))
            {
                value = Ticket.StructureItemLocation;
                return true;
            }
            if (Meta.IntfTicketMessagesOwner.CanComment.Match(Meta.Ticket, index))
            {
                value = Ticket.CanComment;
                return true;
            }
            if (Meta.Ticket.CanEditAdditionalProperties.Match(index))
            {
                value = Ticket.CanEditAdditionalProperties;
                return true;
            }
            if (Meta.Ticket.CanEditName.Match(index))
            {
                value = Ticket.CanEditName;
                return true;
            }
            if (Meta.Ticket.CanEditDescription.Match(index))
            {
                value = Ticket.CanEditDescription;
                return true;
            }
            if (Meta.Ticket.CanEditNumber.Match(index))
            {
                value = Ticket.CanEditNumber;
                return true;
            }
            if (Meta.Ticket.CanEditPlannedDateOfCompletion.Match(index))
            {
                value = Ticket.CanEditPlannedDateOfCompletion;
                return true;
            }
            if (Meta.Ticket.CanEditObjectLocation.Match(index))
            {
                value = Ticket.CanEditObjectLocation;
                return true;
            }
            if (Meta.Ticket.ObjectLocation.Match(index))
            {
                value = Ticket.ObjectLocation;
                return true;
            }
            if (Meta.Ticket.CanEditNature.Match(index))
            {
                value = Ticket.CanEditNature;
                return true;
            }
            if (Meta.Ticket.Nature.Match(index))
            {
                value = (byte)Ticket.Nature;
                return true;
            }
            if (Meta.Ticket.CanEditPriority.Match(index))
            {
                value = Ticket.CanEditPriority;
                return true;
            }
            if (Meta.Ticket.CanEditCurrentAccountableUser.Match(index))
            {
                value = Ticket.CanEditCurrentAccountableUser;
                return true;
            }
            if (Meta.Ticket.CanDelete.Match(index))
            {
                value = Ticket.CanDelete;
                return true;
            }
            if (Meta.Ticket.CanEditAttachments.Match(index))
            {
                value = Ticket.CanEditAttachments;
                return true;
            }
            // Id comes from a shared interface, hence the two-argument Match.
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Ticket, index))
            {
                value = Ticket.Id;
                return true;
            }
            if (Meta.Ticket.CanAddApprovementStage.Match(index))
            {
                value = Ticket.CanAddApprovementStage;
                return true;
            }
            if (Meta.Ticket.CanRevoke.Match(index))
            {
                value = Ticket.CanRevoke;
                return true;
            }
            if (Meta.Ticket.IsUnread.Match(index))
            {
                value = Ticket.IsUnread;
                return true;
            }
            // The owner ticket is converted to API data like the other object references.
            if (Meta.IntfTicketMessagesOwner.OwnerTicket.Match(Meta.Ticket, index))
            {
                value = ObjectManager.GetApiObjectData(Ticket.OwnerTicket);
                return true;
            }
            if (Meta.Ticket.IsSubscribedByCurrentUser.Match(index))
            {
                value = Ticket.IsSubscribedByCurrentUser;
                return true;
            }
            // Index is not a ticket value; the caller treats it as unhandled.
            return false;
        }

        /// <summary>
        /// Writes a scalar by index. Only Name, Description, Priority, PlannedDateOfCompletion,
        /// Number, Nature, IsUnread and IsSubscribedByCurrentUser are writable here; any other
        /// index falls through to false, so values such as Status or Creator are read-only through
        /// this path.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // Base setters are tried first, so a base-handled index never reaches the ticket.
            if (base.SetValue(index, value)) return true;
            // The incoming object is cast to the exact member type, so a value of another type
            // throws InvalidCastException instead of being converted.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Ticket, index))
            {
                var currentValue = Ticket.Name;
                var newValue = (string)value;
                // The ticket setter runs only on a real change; writing the current value again
                // leaves the ticket untouched.
                if (currentValue != newValue)
                {
                    Ticket.Name = newValue;
                }
                // True is returned even when nothing changed, because the index was recognised and
                // handled.
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Ticket, index))
            {
                var currentValue = Ticket.Description;
                var newValue = (string)value;
                if (currentValue != newValue)
                {
                    Ticket.Description = newValue;
                }
                return true;
            }
            // Priority arrives already typed as the enum, unlike GetValue, which sends it out as a
            // byte.
            if (Meta.Ticket.Priority.Match(index))
            {
                var currentValue = Ticket.Priority;
                var newValue = (TicketPriority)value;
                if (currentValue != newValue)
                {
                    Ticket.Priority = newValue;
                }
                return true;
            }
            // The comparison is plain DateTime equality, so two values at the same instant but of
            // different Kind still count as a change.
            if (Meta.Ticket.PlannedDateOfCompletion.Match(index))
            {
                var currentValue = Ticket.PlannedDateOfCompletion;
                var newValue = (DateTime)value;
                if (currentValue != newValue)
                {
                    Ticket.PlannedDateOfCompletion = newValue;
                }
                return true;
            }
            if (Meta.Ticket.Number.Match(index))
            {
                var currentValue = Ticket.Number;
                var newValue = (string)value;
                if (currentValue != newValue)
                {
                    Ticket.Number = newValue;
                }
                return true;
            }
            if (Meta.Ticket.Nature.Match(index))
            {
                var currentValue = Ticket.Nature;
                var newValue = (TicketNature)value;
                if (currentValue != newValue)
                {
                    Ticket.Nature = newValue;
                }
                return true;
            }
            // Writes the current user's unread flag; per-user changes go through the
            // SetIsUnreadFor operation instead.
            if (Meta.Ticket.IsUnread.Match(index))
            {
                var currentValue = Ticket.IsUnread;
                var newValue = (bool)value;
                if (currentValue != newValue)
                {
                    Ticket.IsUnread = newValue;
                }
                return true;
            }
            if (Meta.Ticket.IsSubscribedByCurrentUser.Match(index))
            {
                var currentValue = Ticket.IsSubscribedByCurrentUser;
                var newValue = (bool)value;
                if (currentValue != newValue)
                {
                    Ticket.IsSubscribedByCurrentUser = newValue;
                }
                return true;
            }
            // Index is not writable on a ticket.
            return false;
        }

        /// <summary>
        /// Translates a property-name notification from the ticket into a queued metadata event for
        /// API clients.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base handles its own names first. The switch then adds ticket-specific events,
            // so a name known to both would queue events from both.
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // Matching is by exact, case-sensitive string, so the names here must equal the
            // ticket's property names. Any unlisted name, including collection names such as
            // Messages or Files, queues nothing here.
            switch (propertyName)
            {
                case "Commands":
                    EnqueuePropertyEvent(Meta.Ticket.Commands);
                    break;
                case "TileImage":
                    // Members from shared interfaces are raised with the two-argument form,
                    // mirroring the two-argument Match in GetValue.
                    EnqueuePropertyEvent(Meta.Ticket, Meta.IntfPropertyOwner.TileImage);
                    break;
                case "Name":
                    EnqueuePropertyEvent(Meta.Ticket, Meta.IntfAbleToHaveChangeableName.Name);
                    break;
                case "Description":
                    EnqueuePropertyEvent(Meta.Ticket, Meta.IntfAbleToHaveDescription.Description);
                    break;
                case "Status":
                    EnqueuePropertyEvent(Meta.Ticket.Status);
                    break;
                case "Priority":
                    EnqueuePropertyEvent(Meta.Ticket.Priority);
                    break;
                case "Creator":
                    EnqueuePropertyEvent(Meta.Ticket.Creator);
                    break;
                case "CurrentAccountableUser":
                    EnqueuePropertyEvent(Meta.Ticket.CurrentAccountableUser);
                    break;
                case "DateOfCreation":
                    EnqueuePropertyEvent(Meta.Ticket.DateOfCreation);
                    break;
                case "DateOfCompletion":
                    EnqueuePropertyEvent(Meta.Ticket.DateOfCompletion);
                    break;
                case "DateOfStart":
                    EnqueuePropertyEvent(Meta.Ticket.DateOfStart);
                    break;
                case "PlannedDateOfCompletion":
                    EnqueuePropertyEvent(Meta.Ticket.PlannedDateOfCompletion);
                    break;
                case "Number":
                    EnqueuePropertyEvent(Meta.Ticket.Number);
                    break;
                case "CanEditStructureItemLocation":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditStructureItemLocation);
                    break;
                case "StructureItemLocation":
                    EnqueuePropertyEvent(Meta.Ticket.StructureItemLocation);
                    break;
                case "CanComment":
                    EnqueuePropertyEvent(Meta.Ticket, Meta.IntfTicketMessagesOwner.CanComment);
                    break;
                case "CanEditAdditionalProperties":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditAdditionalProperties);
                    break;
                case "CanEditName":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditName);
                    break;
                case "CanEditDescription":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditDescription);
                    break;
                case "CanEditNumber":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditNumber);
                    break;
                case "CanEditPlannedDateOfCompletion":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditPlannedDateOfCompletion);
                    break;
                case "CanEditObjectLocation":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditObjectLocation);
                    break;
                case "ObjectLocation":
                    EnqueuePropertyEvent(Meta.Ticket.ObjectLocation);
                    break;
                case "CanEditNature":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditNature);
                    break;
                case "Nature":
                    EnqueuePropertyEvent(Meta.Ticket.Nature);
                    break;
                case "CanEditPriority":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditPriority);
                    break;
                case "CanEditCurrentAccountableUser":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditCurrentAccountableUser);
                    break;
                case "CanDelete":
                    EnqueuePropertyEvent(Meta.Ticket.CanDelete);
                    break;
                case "CanEditAttachments":
                    EnqueuePropertyEvent(Meta.Ticket.CanEditAttachments);
                    break;
                case "Id":
                    EnqueuePropertyEvent(Meta.Ticket, Meta.IntfAbleToHaveId.Id);
                    break;
                case "CanAddApprovementStage":
                    EnqueuePropertyEvent(Meta.Ticket.CanAddApprovementStage);
                    break;
                case "CanRevoke":
                    EnqueuePropertyEvent(Meta.Ticket.CanRevoke);
                    break;
                case "IsUnread":
                    EnqueuePropertyEvent(Meta.Ticket.IsUnread);
                    break;
                case "OwnerTicket":
                    EnqueuePropertyEvent(Meta.Ticket, Meta.IntfTicketMessagesOwner.OwnerTicket);
                    break;
                case "IsSubscribedByCurrentUser":
                    EnqueuePropertyEvent(Meta.Ticket.IsSubscribedByCurrentUser);
                    break;
            }
        }

        /// <summary>
        /// Used only by the assign and uniqueness branches, where parameter 0 is the property
        /// definition.
        /// </summary>
        private Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            // Rereads parameter 0 as the concrete PropertyDefinitionImpl to get its wrapper-level
            // definition. The value proxy is therefore built from the same definition the caller
            // named.
            return operationImpl.GetParam<PropertyDefinitionImpl>(0).PropertyDefinition.WrapperPropertyDefinition;
        }

        /// <summary>
        /// Both model-owner views return the ticket's WrapperTicket, the wrapper-level object the
        /// property helpers work against.
        /// </summary>
        public Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner => Ticket.WrapperTicket;

        public Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner => Ticket.WrapperTicket;

        /// <summary>
        /// Reuses a property collection already registered under collectionId and builds a new one
        /// only when the lookup returns null. Repeated requests with the same id therefore get the
        /// existing collection.
        /// </summary>
        public PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId)
        {
            return ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ??
                   new PropertyCollectionImpl(ObjectManager, this, Ticket, collectionId);
        }

        /// <summary>
        /// Resolves a single property through the owner properties returned by
        /// GetTemporalOwnerProperties, passing true for both flags.
        /// </summary>
        public Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier)
        {
            return GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);
        }

        public Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties GetTemporalOwnerProperties()
        {
            // Requests the owner properties from the wrapper ticket on every call with the flag
            // set to true. Nothing is stored on this object, so successive calls each go back to
            // the wrapper.
            return Ticket.WrapperTicket.GetOwnerProperties(true);
        }

        public bool CheckSimilarName(string name)
        {
            return false;
        }
    }
}

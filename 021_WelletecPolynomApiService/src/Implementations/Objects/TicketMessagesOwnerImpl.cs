/*
 * Serves ticket message owners to the API: creating a comment from text, exposing the messages
 * collection, reading the CanComment flag and mapping its change event back to the attribute
 * metadata. Each method checks the index against the interface metadata and returns false, or null
 * for the event mapping, when it does not match.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    static internal class TicketMessagesOwnerImpl
    {
        // Операции объекта.
        public static bool ExecuteOperation(
              ITicketMessagesOwnerImpl ticketMessagesOwnerImpl
            , SyncOverAsyncOperationImpl operationImpl
            , byte index
        )
        {
            // The object manager is taken from the operation rather than from the owner
            // implementation.
            var objectManager = operationImpl.ObjectManager;
            if (Meta.IntfTicketMessagesOwner.CreateCommentByBody.Match(index))
            {
                var text = operationImpl.GetParam<string>(0);

                var comment = ticketMessagesOwnerImpl.TicketMessagesOwner.CreateComment(text);
                // The new comment is converted with GetData, not GetApiObjectData as in the other
                // handlers.
                var messageData = objectManager.GetData( comment );
                return operationImpl.ReturnResult(messageData);
            }
            return false;
        }

        // Коллекции объекта.
        public static bool GetMemberCollection(
              ITicketMessagesOwnerImpl ticketMessagesOwnerImpl
            , AsyncOperationImpl operationImpl
            , byte index
            , ApiObjectIdentifier collectionId
        )
        {
            var objectManager = operationImpl.ObjectManager;

            if (Meta.IntfTicketMessagesOwner.Messages.Match(index))
            {
                // The model's message collection is cast to IPublisher for the constructor; the
                // cast throws InvalidCastException if it does not implement that interface, and
                // the alive flag of the new collection is returned.
                var collection = new TicketMessageCollectionImpl(objectManager
                                                               , objectManager.PropertiesModelRegistry
                                                               , ticketMessagesOwnerImpl
                                                               , (Welletec.Polynom.Common.Subscriptions.IPublisher)ticketMessagesOwnerImpl.TicketMessagesOwner.Messages
                                                               , collectionId);
                return collection.IsAlive();
            }
            return false;
        }

        // Значения объекта.
        public static bool GetValue(
              ITicketMessagesOwnerImpl ticketMessagesOwnerImpl
            , byte index
            , out object value)
        {
            var ticketMessagesOwner = ticketMessagesOwnerImpl.TicketMessagesOwner;
            if (Meta.IntfTicketMessagesOwner.CanComment.Match(index))
            {
                // The flag is returned raw, without conversion by the object manager.
                value = ticketMessagesOwner.CanComment;
                return true;
            }

            value = null;
            return false;
        }
        // Нотификация об изменении значения объекта. true - если нужна, иначе - false.
        public static Metadata.Base.AttributeMeta ProcessPropertyChangedEvent(string propertyName)
        {
            // Only CanComment changes are reported; any other property name gives null.
            if (propertyName == "CanComment")
            {
                return Meta.IntfTicketMessagesOwner.CanComment;
            }
            return null;
        }
    }
}

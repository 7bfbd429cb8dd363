/*
 * Routes document link and unlink operations to the element or group logger held by the shared
 * EventLoggersSource, according to the runtime type of the owner. Element is tested first, then
 * group. An owner that is neither still has its action run, but no record is written.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
    public class DocumentOwnerLogger
    {
        private readonly EventLoggersSource _eventLoggersSource;

        public DocumentOwnerLogger(EventLoggersSource eventLoggersSource)
        {
            _eventLoggersSource = eventLoggersSource;
        }

        /// <summary>
        /// An owner that implements both interfaces is handled as an element, because that test
        /// comes first.
        /// </summary>
        public void LogDocumentLinking(Action action, IDocumentOwner documentOwner, IDocument document)
        {
            if (documentOwner is Wrapper.Properties.Extensions.Model.StandardReferences.IElement element)
            {
                _eventLoggersSource.ElementLogger.LogDocumentLinking(action, element, document);
            }
            else if (documentOwner is Wrapper.Properties.Extensions.Model.StandardReferences.IGroup group)
            {
                _eventLoggersSource.GroupLogger.LogDocumentLinking(action, group, document);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Mirrors LogDocumentLinking for unlinking, with the same element-then-group order and the
        /// same unlogged fallback.
        /// </summary>
        public void LogDocumentUnlinking(Action action, IDocumentOwner documentOwner, IDocument document)
        {
            if (documentOwner is Wrapper.Properties.Extensions.Model.StandardReferences.IElement element)
            {
                _eventLoggersSource.ElementLogger.LogDocumentUnlinking(action, element, document);
            }
            else if (documentOwner is Wrapper.Properties.Extensions.Model.StandardReferences.IGroup group)
            {
                _eventLoggersSource.GroupLogger.LogDocumentUnlinking(action, group, document);
            }
            else
            {
                action();
            }
        }
    }
}

/*
 * Logs creation and deletion of element factories. Each method runs the supplied delegate and
 * writes a success or error record to the EventLogger, carrying the group name and a reference id;
 * failures are rethrown unchanged. Creation takes the id from the target group's structure item
 * reference. Deletion takes it from the factory group's derived reference, through GetReferenceId.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    public class ElementFactoryLogger
    {
        private readonly EventLogger _logger;

        public ElementFactoryLogger(EventLogger logger)
        {
            _logger = logger;
        }

        public IElementFactory LogCreating(Func<IElementFactory> creatingFunc, IGroup group)
        {
            // Id and group name are read before creatingFunc runs so that the error record can use
            // them.
            var id = group.StructureItemReference.Id;
            var groupName = group.Name;

            try
            {
                var elementFactory = creatingFunc();

                _logger.AddEventRecord(
                    EventKind.ElementFactoryCreationResult_Success,
                    parameters: new[]
                    {
                        groupName
                    },
                    elementFactory.ObjectId, elementFactory.TypeId, id);

                return elementFactory;
            }
            catch (Exception ex)
            {
                // No factory exists on failure, so the error record uses 0 for ObjectId and TypeId
                // and only the group id locates it.
                _logger.AddErrorRecord(
                    EventKind.ElementFactoryCreationResult_Error,
                    parameters: new[]
                    {
                        groupName,
                        ex.Message
                    },
                    0, 0, id);

                throw;
            }
        }

        public void LogDeleting(Action deletingAction, IElementFactory elementFactory)
        {
            // Both values are read before deletingAction runs; ObjectId and TypeId are read from
            // the factory afterwards.
            var id = GetReferenceId(elementFactory);
            var groupName = elementFactory.Group.Name;

            try
            {
                deletingAction();

                _logger.AddEventRecord(
                    EventKind.ElementFactoryDeletingResult_Success,
                    parameters: new[]
                    {
                        groupName
                    },
                    elementFactory.ObjectId, elementFactory.TypeId, id);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.ElementFactoryDeletingResult_Error,
                    parameters: new[]
                    {
                        groupName,
                        ex.Message
                    },
                    elementFactory.ObjectId, elementFactory.TypeId, id);

                throw;
            }
        }

        /// <summary>
        /// Reads the DerivedReference of the factory's group, not the StructureItemReference that
        /// LogCreating uses, so creation and deletion records for one factory take their ids from
        /// two different references.
        /// </summary>
        private Guid GetReferenceId(IElementFactory elementFactory)
        {
            return elementFactory.Group.DerivedReference.Id;
        }
    }
}

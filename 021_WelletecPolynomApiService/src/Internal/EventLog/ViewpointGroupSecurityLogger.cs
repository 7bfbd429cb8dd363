/*
 * Runs security-changing operations on viewpoint groups and records each outcome in the event log
 * through a shared EventLogger. Every public method reads the names and the parent catalog id it
 * needs first, then invokes the caller's action. On normal return it writes a success event; on
 * any exception it writes the matching error event with the exception message appended, then
 * rethrows. Where a boolean is passed it picks between start and stop event kinds, and right
 * levels become display names through AccessControlLogger before the action runs.
 */
using System;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using PropertiesWrapper = Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using CommonWrapper = Welletec.Polynom.Wrapper.Common.Extensions.Model;
using SecurityWrapper = Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    /// <summary>
    /// The caller supplies the actual change as an Action, and this class only brackets it with one
    /// success or one error record.
    /// </summary>
    public class ViewpointGroupSecurityLogger
    {
        /// <summary>
        /// This is the sink for every record, and each call passes it an event kind, an ordered
        /// string array, the group's ObjectId and TypeId, and the parent catalog id.
        /// </summary>
        private readonly EventLogger _logger;

        /// <summary>
        /// Stores the logger that all six methods share.
        /// </summary>
        public ViewpointGroupSecurityLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Records a role's right level on a group, with success arguments role, right display
        /// name, group, and error arguments the same plus the message.
        /// </summary>
        public void LogRightSetting(
            Action action,
            PropertiesWrapper.Viewpoints.IViewpointGroup group,
            SecurityWrapper.IRole role,
            RightLevel rightLevel)
        {
            // These values are read before the action runs, so the record uses the state from
            // before the operation, and a failure here propagates without running the action or
            // logging anything.
            string groupName = group.Name;
            string roleName = role.Name;
            // The parent catalog's reference id goes last in every logger call, separate from the
            // group's own ObjectId.
            Guid objectId = group.ParentCatalog.Reference.Id;
            string rightDisplayName =
                AccessControlLogger.GetRightLevelDisplayName(rightLevel);

            try
            {
                // The action runs inside the try so its exceptions reach the catch. Because
                // AddEventRecord is also inside the try, an exception thrown while writing the
                // success record is caught too.
                action(); //operation

                _logger.AddEventRecord(
                                EventKind.CHANGE_VIEWPOINT_GROUP_RIGHT,
                                new string[] { roleName, rightDisplayName, groupName },
                                group.ObjectId,
                                group.TypeId,
                                objectId);
            }
            catch (Exception ex)
            {
                // The error record repeats the success arguments in the same order and appends
                // ex.Message as the last element.
                _logger.AddErrorRecord(
                                EventKind.CHANGE_VIEWPOINT_GROUP_RIGHT_ERROR,
                                new string[] { roleName, rightDisplayName, groupName, ex.Message },
                                group.ObjectId,
                                group.TypeId,
                                objectId);
                // A bare throw keeps the original stack trace, so logging never hides the failure
                // from the caller.
                throw;
            }
        }

        /// <summary>
        /// Records the start or stop of right overriding for a role on a group, with newValue
        /// choosing the event kind.
        /// </summary>
        public void LogRightOverriding(
            Action action,
            PropertiesWrapper.Viewpoints.IViewpointGroup viewpointGroup,
            SecurityWrapper.IRole role,
            bool newValue)

        {
            string groupName = viewpointGroup.Name;
            string roleName = role.Name;
            Guid objectId = viewpointGroup.ParentCatalog.Reference.Id;

            try
            {
                action(); //operation

                // For example, newValue true logs START_VIEWPOINT_GROUP_RIGHT_OVERRIDING with
                // {roleName, groupName}, and false logs the STOP kind with the same two strings.
                _logger.AddEventRecord(
                                newValue ?
                                    EventKind.START_VIEWPOINT_GROUP_RIGHT_OVERRIDING :
                                    EventKind.STOP_VIEWPOINT_GROUP_RIGHT_OVERRIDING,
                                new string[] { roleName, groupName },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);
            }
            catch (Exception ex)
            {
                // The error kind follows the same newValue choice, and the message becomes the
                // third argument.
                _logger.AddErrorRecord(
                                newValue ?
                                    EventKind.START_VIEWPOINT_GROUP_RIGHT_OVERRIDING_ERROR :
                                    EventKind.STOP_VIEWPOINT_GROUP_RIGHT_OVERRIDING_ERROR,
                                new string[] { roleName, groupName, ex.Message },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);

                throw;
            }
        }

        /// <summary>
        /// Records a concept being added to a group, with no role involved and success arguments
        /// group name then concept name.
        /// </summary>
        public void LogConceptRightAdded(
            Action action,
            PropertiesWrapper.Viewpoints.IViewpointGroup viewpointGroup,
            PropertiesWrapper.Concepts.IConcept concept)
        {
            string viewpointGroupName = viewpointGroup.Name;
            string conceptName = concept.Name;
            Guid objectId = viewpointGroup.ParentCatalog.Reference.Id;

            try
            {
                action(); //operation

                _logger.AddEventRecord(
                                EventKind.ADD_VIEWPOINT_GROUP_CONCEPT,
                                new string[] { viewpointGroupName, conceptName },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);
            }
            catch (Exception ex)
            {
                // The error array lists the concept name before the group name, the reverse of the
                // success array, followed by the message.
                _logger.AddErrorRecord(
                                EventKind.ADD_VIEWPOINT_GROUP_CONCEPT_ERROR,
                                new string[] { conceptName, viewpointGroupName, ex.Message },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);
                throw;
            }
        }

        /// <summary>
        /// Records a concept being removed from a group, using the same argument layout as the add
        /// case but the REMOVE event kinds.
        /// </summary>
        public void LogConceptRightRemoved(
            Action action,
            PropertiesWrapper.Viewpoints.IViewpointGroup viewpointGroup,
            PropertiesWrapper.Concepts.IConcept concept)
        {
            string viewpointGroupName = viewpointGroup.Name;
            string conceptName = concept.Name;
            Guid objectId = viewpointGroup.ParentCatalog.Reference.Id;

            try
            {
                action(); //operation

                _logger.AddEventRecord(
                                EventKind.REMOVE_VIEWPOINT_GROUP_CONCEPT,
                                new string[] { viewpointGroupName, conceptName },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);
            }
            catch (Exception ex)
            {
                // As in the add case, the error array puts the concept first, then the group, then
                // the message.
                _logger.AddErrorRecord(
                                EventKind.REMOVE_VIEWPOINT_GROUP_CONCEPT_ERROR,
                                new string[] { conceptName, viewpointGroupName, ex.Message },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);
                throw;
            }
        }

        /// <summary>
        /// Records overriding of a concept right for a role within a group, with newValue choosing
        /// start or stop and arguments role, concept, group.
        /// </summary>
        public void LogConceptRightOverriding(
            Action action,
            PropertiesWrapper.Viewpoints.IViewpointGroup viewpointGroup,
            PropertiesWrapper.Concepts.IConcept concept,
            SecurityWrapper.IRole role,
            bool newValue)
        {
            string viewpointGroupName = viewpointGroup.Name;
            string conceptName = concept.Name;
            string roleName = role.Name;
            Guid objectId = viewpointGroup.ParentCatalog.Reference.Id;

            try
            {
                action(); //operation

                _logger.AddEventRecord(
                                newValue ?
                                    EventKind.START_VIEWPOINT_GROUP_CONCEPT_RIGHT_OVERRIDING :
                                    EventKind.STOP_VIEWPOINT_GROUP_CONCEPT_RIGHT_OVERRIDING,
                                new string[] { roleName, conceptName, viewpointGroupName },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);
            }
            catch (Exception ex)
            {
                // The error kind again follows newValue, and the message is appended as the fourth
                // element.
                _logger.AddErrorRecord(
                                newValue ?
                                    EventKind.START_VIEWPOINT_GROUP_CONCEPT_RIGHT_OVERRIDING_ERROR :
                                    EventKind.STOP_VIEWPOINT_GROUP_CONCEPT_RIGHT_OVERRIDING_ERROR,
                                new string[] { roleName, conceptName, viewpointGroupName, ex.Message },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);

                throw;
            }
        }

        /// <summary>
        /// Writes the most detailed record, with success arguments role, right display name,
        /// concept name, group name, and the error record adds the message as a fifth.
        /// </summary>
        public void LogConceptRightSetting(
            Action action,
            PropertiesWrapper.Viewpoints.IViewpointGroup viewpointGroup,
            PropertiesWrapper.Concepts.IConcept concept,
            SecurityWrapper.IRole role,
            RightLevel rightLevel)
        {
            string viewpointGroupName = viewpointGroup.Name;
            string conceptName = concept.Name;
            string roleName = role.Name;
            Guid objectId = viewpointGroup.ParentCatalog.Reference.Id;
            // The display name is resolved before the action, so a failure to resolve it stops the
            // operation from running.
            string rightDisplayName = AccessControlLogger.GetRightLevelDisplayName(rightLevel);

            try
            {
                action(); //operation

                _logger.AddEventRecord(
                                EventKind.CHANGE_VIEWPOINT_GROUP_CONCEPT_RIGHT,
                                new string[] { roleName, rightDisplayName, conceptName, viewpointGroupName },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                                EventKind.CHANGE_VIEWPOINT_GROUP_CONCEPT_RIGHT_ERROR,
                                new string[] { roleName, rightDisplayName, conceptName, viewpointGroupName, ex.Message },
                                viewpointGroup.ObjectId,
                                viewpointGroup.TypeId,
                                objectId);
                // Rethrows after the error record is written, as every method here does.
                throw;
            }
        }
    }
}

/*
 * Wraps each group security change so that the caller's action runs first, then a success record
 * goes to the shared EventLogger; if the action throws, an error record carrying the exception
 * message is written instead and the exception is rethrown. Each method reads the names, the right
 * level text and the group's structure item id before invoking the action, so both kinds of record
 * describe the group as it was when the change began. Success and error records are tied to the
 * group through its ObjectId, TypeId and structure item id. The logger never changes security
 * itself; the change must be supplied as the action.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

public class GroupSecurityLogger
{
	/// <summary>
	/// Receives every success and error record written by this class; it is set once in the
	/// constructor.
	/// </summary>
	private readonly EventLogger _logger;

	public GroupSecurityLogger(EventLogger logger)
	{
		_logger = logger;
	}

	/// <summary>
	/// Records a role's right level being set on a group, with the parameters ordered as role name,
	/// level display name and group name.
	/// </summary>
	public void LogRightSetting(Action action, IGroup group, IRole role, RightLevel rightLevel)
	{
		var groupName = group.Name;
		var roleName = role.Name;
		// The group is cast to IStructureItemWithSecurity here to read StructureItemReference,
		// while the other methods read it from IGroup directly.
		var groupId = ((IStructureItemWithSecurity)group).StructureItemReference.Id;
		// The level is turned into its display text once, before the action, so the success and
		// error records carry the same string.
		var rightLevelString = AccessControlLogger.GetRightLevelDisplayName(rightLevel);

		try
		{
			action();
			_logger.AddEventRecord(EventKind.EditGroupSecurityRight, new[]
			{
					roleName, rightLevelString, groupName
			}, group.ObjectId, group.TypeId, groupId);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.EditingGroupSecurityRightWithError, parameters: new[]
			{
					roleName, rightLevelString, groupName, e.Message
			}, group.ObjectId, group.TypeId, groupId);
			// A bare throw keeps the original stack trace, so the caller still sees the failure
			// after the error record has been written.
			throw;
		}
	}

	/// <summary>
	/// newValue picks the event kind in both branches: for example, true logs
	/// GroupSecurityRightEnabled on success and EnablingGroupSecurityRight on failure.
	/// </summary>
	public void LogRightOverriding(Action action, IGroup group, IRole role, bool newValue)
	{
		var changedName = group.Name;
		var roleName = role.Name;
		var groupId = group.StructureItemReference.Id;
		try
		{
			action();
			_logger.AddEventRecord(newValue ? EventKind.GroupSecurityRightEnabled : EventKind.GroupSecurityRightDisabled,
					new[]
					{
							roleName, changedName
					}, group.ObjectId, group.TypeId, groupId);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(
					newValue ? EventKind.EnablingGroupSecurityRight : EventKind.DisablingGroupSecurityRight,
					parameters:
					new[]
					{
							roleName, changedName, e.Message
					}, group.ObjectId, @group.TypeId, groupId);
			throw;
		}
	}

	/// <summary>
	/// Records a concept right being added to a group. The success record lists the group name
	/// first, and the error record lists the concept name first.
	/// </summary>
	public void LogConceptRightAdded(Action action, IGroup group, IConcept concept)
	{
		var groupName = group.Name;
		var conceptName = concept.Name;
		var groupId = group.StructureItemReference.Id;
		try
		{
			action();
			_logger.AddEventRecord(EventKind.AddRightForConceptToGroup, new[]
			{
					groupName, conceptName
			}, group.ObjectId, group.TypeId, groupId);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.AddingRightForConceptToGroupWithError, parameters:
					new[]
					{
							conceptName, groupName, e.Message
					}, group.ObjectId, group.TypeId, groupId);
			throw;
		}
	}

	/// <summary>
	/// Records the removal of a concept right from a group, with the same parameter order as the
	/// adding method in each branch.
	/// </summary>
	public void LogConceptRightRemoved(Action action, IGroup group, IConcept concept)
	{
		var groupName = group.Name;
		var conceptName = concept.Name;
		var groupId = group.StructureItemReference.Id;
		try
		{
			action();
			_logger.AddEventRecord(EventKind.RemoveRightForConceptFromGroup, new[]
			{
					groupName, conceptName
			}, group.ObjectId, group.TypeId, groupId);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.RemovingRightForConceptFromGroupWithError, parameters:
					new[]
					{
							conceptName, groupName, e.Message
					}, group.ObjectId, group.TypeId, groupId);
			throw;
		}
	}

	/// <summary>
	/// Combines a role and a concept: newValue chooses between the enable and disable kinds, and
	/// the parameters are role, concept and group names.
	/// </summary>
	public void LogConceptRightOverriding(Action action, IGroup group, IConcept concept, IRole role, bool newValue)
	{
		var groupName = group.Name;
		var conceptName = concept.Name;
		var roleName = role.Name;
		var groupId = group.StructureItemReference.Id;
		try
		{
			action();
			_logger.AddEventRecord(
					newValue ? EventKind.EnableConceptSecurityRightForGroup : EventKind.DisableConceptSecurityRightForGroup,
					new[]
					{
							roleName, conceptName, groupName
					}, group.ObjectId, group.TypeId, groupId);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(
					newValue
							? EventKind.EnableConceptSecurityRightForGroupWithError
							: EventKind.DisableConceptSecurityRightForGroupWithError, parameters: new[]
					{
							roleName, conceptName, groupName, e.Message
					},
					group.ObjectId, group.TypeId, groupId);
			throw;
		}
	}

	/// <summary>
	/// Records a concept right level being set for a role within a group, with four parameters on
	/// success and the exception message appended on failure.
	/// </summary>
	public void LogConceptRightSetting(Action action, IGroup group, IConcept concept, IRole role, RightLevel rightLevel)
	{
		var groupName = group.Name;
		var conceptName = concept.Name;
		var roleName = role.Name;
		var rightLevelString = AccessControlLogger.GetRightLevelDisplayName(rightLevel);
		var groupId = group.StructureItemReference.Id;
		try
		{
			action();
			_logger.AddEventRecord(EventKind.SetConceptSecurityRightForGroup, new[]
			{
					roleName, rightLevelString, conceptName, groupName
			}, group.ObjectId, group.TypeId, groupId);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.SetConceptSecurityRightForGroupWithError,
					parameters: new[]
					{
							roleName, rightLevelString, conceptName, groupName, e.Message
					}, group.ObjectId, group.TypeId, groupId);
			throw;
		}
	}
}

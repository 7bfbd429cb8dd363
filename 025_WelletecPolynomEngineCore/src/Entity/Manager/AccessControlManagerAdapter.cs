/*
 * Wraps an AccessControlManager so that changes to access rights also reach the objects they
 * affect and the CoreObjectManager that holds them. Most members just forward to the wrapped
 * manager. Those that change subjects, the administration session or the rights of a single object
 * also reset rights in Manager, or reset the object's own right, raise its right-changed event and
 * register the change through Manager.TrackChangeRight. Member-level calls check first that the
 * named member exists, so an unknown name fails before anything is stored.
 */
using System;
using System.Collections.Generic;

using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;

using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.AccessControl;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager
{
	/// <summary>
	/// Implements IAccessControlManager on top of the concrete AccessControlManager. Many members
	/// are explicit interface implementations, so callers reach them only through an
	/// IAccessControlManager reference.
	/// </summary>
	internal class AccessControlManagerAdapter: IAccessControlManager
	{

		#region Конструктор
		/// <summary>
		/// Both dependencies are stored without null checks. A null argument only fails later, at
		/// the first call that uses it.
		/// </summary>
		public AccessControlManagerAdapter(AccessControlManager accessControlManager, CoreObjectManager manager)
		{
			Manager = manager;
			AccessControlManager = accessControlManager;
		}
		#endregion

		#region Сущность
		/// <summary>
		/// Has a public setter, so the object manager that receives reset and tracking calls can be
		/// swapped after construction. AccessControlManager itself is fixed.
		/// </summary>
		public CoreObjectManager Manager { get; set; }

		public AccessControlManager AccessControlManager { get; }
		#endregion
		#region Основные свойства
		/// <summary>
		/// The identity comes from the wrapped manager, but TypeId below is a constant and does
		/// not.
		/// </summary>
		public int ObjectId
		{
			get
			{
				return AccessControlManager.ObjectId;
			}
		}

		public short TypeId
		{
			get
			{
				// Returns -1 on every call and does not consult the wrapped manager.
				return (short)-1;
			}
		}

		public IObjectSpace Owner
		{
			get
			{
				return AccessControlManager.Owner;
			}
			set
			{
				AccessControlManager.Owner = value;
			}
		}
		#endregion
		bool IAccessControlManager.IsAdministrationSession
		{
			get
			{
				return AccessControlManager.IsAdministrationSession;
			}

		}

		#region Область транзакции администрирования
		/// <summary>
		/// Начало сессии администрирования.
		/// </summary>
		public void BeginAdministrationSession()
		{

			// The guard makes a repeated call harmless: the session is opened once, and
			// Manager.ResetAllRights runs only on the real transition.
			if (!AccessControlManager.IsAdministrationSession)
			{
				// The session is switched on before the reset, so whatever the reset triggers
				// already sees the new session state.
				AccessControlManager.BeginAdministrationSession();
				// Получить список всех обьектов и сбросить их права	
				Manager.ResetAllRights();
			}
		}

		/// <summary>
		/// Окончание сессии администрирования.
		/// </summary>
		public void EndAdministrationSession()
		{
			// Mirrors BeginAdministrationSession. Ending a session that is not open does nothing,
			// and the rights reset again only after the session is actually closed.
			if (AccessControlManager.IsAdministrationSession)
			{
				AccessControlManager.EndAdministrationSession();
				Manager.ResetAllRights();
			}
		}

		/// <summary>
		/// Returns the wrapped manager's transaction object unchanged. This adapter does no reset
		/// or tracking when it is committed.
		/// </summary>
		public IAccessControlTransaction BeginTransaction()
		{
			return AccessControlManager.BeginTransaction();
		}
		#endregion

		#region Удаленные объекты
		/// <summary>
		/// Установка удаленных объектов
		/// </summary>
		public void SetDeletedObjects(IList<CoreObjectIdentifier> deletedObjects)
		{
			// Forwarded without any reset. Object rights are not recomputed here, so callers
			// needing fresh values must reset separately.
			AccessControlManager.SetDeletedObjects(deletedObjects);
		}
		#endregion

		#region Расчет прав
		IAccessControlSubject IAccessControlManager.GetSubject(CoreObjectIdentifier subjectId)
		{
			return AccessControlManager.GetSubject(subjectId);
		}

		public IReadOnlyList<IAccessControlSubject> Subjects
		{
			get
			{
				return AccessControlManager.Subjects;
			}
		}
		/// <summary>
		/// Adding a subject can change rights on any object, so every object's rights are reset
		/// through Manager after the subject is registered.
		/// </summary>
		public void AddSubject(IAccessControlSubject subject)
		{
			AccessControlManager.AddSubject(subject);
			Manager.ResetAllRights();
		}

		/// <summary>
		/// Same pattern as AddSubject: the subject set is replaced first, then all rights are reset
		/// through Manager.
		/// </summary>
		public void AssignSubjects(IList<IAccessControlSubject> subjects)
		{
			AccessControlManager.AssignSubjects(subjects);
			Manager.ResetAllRights();
		}

		/// <summary>
		/// The CalculateRight and CalculateMemberRight overloads below are pure pass-throughs with
		/// no side effects on objects or Manager.
		/// </summary>
		Right IAccessControlManager.CalculateRight(CoreObjectIdentifier objectId)
		{
			return AccessControlManager.CalculateRight(objectId);
		}

		Right IAccessControlManager.CalculateRight(Dictionary<IAccessControlSubject, Right> permissions, Right defaultRight)
		{
			return AccessControlManager.CalculateRight(permissions, defaultRight);
		}

		Right IAccessControlManager.CalculateRight(IAccessControlObject obj)
		{
			return AccessControlManager.CalculateRight(obj);
		}

		Right IAccessControlManager.CalculateMemberRight(CoreObjectIdentifier objectId, string memberName)
		{
			return AccessControlManager.CalculateMemberRight(objectId, memberName);
		}

		Right IAccessControlManager.CalculateMemberRight(IAccessControlObject obj, string memberName)
		{
			return AccessControlManager.CalculateMemberRight(obj, memberName);
		}

		public Right CalculateSourceLinkRight(Guid tag, IAccessControlObject obj)
		{
			return AccessControlManager.CalculateSourceLinkRight(tag, obj);
		}

		/// <summary>
		/// Batch form that returns a dictionary keyed by identifier. What it holds for an empty
		/// collection is decided by the wrapped manager.
		/// </summary>
		public Dictionary<CoreObjectIdentifier, RightInfo> CalculateRight(IReadOnlyCollection<CoreObjectIdentifier> identifiers)
		{
			return AccessControlManager.CalculateRight(identifiers);
		}

		public Dictionary<CoreObjectIdentifier, RightInfo> CalculateRight(IReadOnlyCollection<CoreObjectIdentifier> identifiers, string memberName)
		{
			return AccessControlManager.CalculateRight(identifiers, memberName);
		}
		#endregion

		#region Перерасчет прав
		/// <summary>
		/// Unlike the session methods, this resets the object side in Manager first and then the
		/// wrapped manager.
		/// </summary>
		public void ResetAll()
		{
			Manager.ResetAllRights();
			AccessControlManager.ResetAll();
		}

		/// <summary>
		/// Forwarded as is, with no reset in Manager afterwards.
		/// </summary>
		public void FetchAll()
		{
			AccessControlManager.FetchAll();
		}

		#endregion

		#region Работа с правами

		Dictionary<CoreObjectIdentifier, Right> IAccessControlManager.GetRights(CoreObjectIdentifier objectId)
		{
			return AccessControlManager.GetRights(objectId);
		}

		Dictionary<CoreObjectIdentifier, Right> IAccessControlManager.GetRights(IAccessControlObject obj)
		{
			return AccessControlManager.GetRights(obj);
		}

		public Dictionary<CoreObjectIdentifier, Right> GetAllRights(IAccessControlObject obj)
		{
			return AccessControlManager.GetAllRights(obj);
		}

		public Dictionary<CoreObjectIdentifier, Right> GetAllSourceLinkRights(Guid tag, IAccessControlObject obj)
		{
			return AccessControlManager.GetAllSourceLinkRights(tag, obj);
		}

		/// <summary>
		/// Unlike SetRight and RemoveRight, the object's right is reset here whether or not
		/// CalculatedRights is set.
		/// </summary>
		void IAccessControlManager.RemoveAllRights(IAccessControlObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}

			// The stored assignments are removed first, so the ResetRight below works from the
			// emptied state.
			AccessControlManager.RemoveAllRights(obj);

			// Right is read before and after ResetRight so that listeners receive both the
			// previous and the recomputed value.
			var rightOld = obj.Right;
			obj.ResetRight();
			var rightNew = obj.Right;
			obj.NotifyRightChangedEvent(rightOld, rightNew);
			// Only objects whose IsCreated is false are passed to TrackChangeRight. The casts
			// throw InvalidCastException if obj does not also implement IStateOwnership and
			// ICoreObject.
			if (((IStateOwnership)obj).IsCreated == false)
			{
				Manager.TrackChangeRight((ICoreObject)obj);
			}
		}
		/// <summary>
		/// Удаление всех назначений для пользователя..
		/// </summary>
		public void RemoveAllRights(IAccessControlSubject subject)
		{
			// This subject overload is forwarded without resetting any object rights or notifying
			// anyone.
			AccessControlManager.RemoveAllRights(subject);
		}

		Right IAccessControlManager.GetRight(IAccessControlSubject subject, CoreObjectIdentifier objectId)
		{
			return AccessControlManager.GetRight(subject, objectId);
		}

		Right IAccessControlManager.GetRight(IAccessControlSubject subject, IAccessControlObject obj)
		{
			return AccessControlManager.GetRight(subject, obj);
		}

		/// <summary>
		/// Pattern shared by SetRight, RemoveRight, SetDefaultRight and RemoveDefaultRight: null
		/// check, store, refresh the object's right, then track.
		/// </summary>
		void IAccessControlManager.SetRight(IAccessControlSubject subject, IAccessControlObject obj, Right right)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}

			AccessControlManager.SetRight(subject, obj, right);

			// The right is refreshed and the event raised only when CalculatedRights is set.
			// Otherwise the object gets no event, but it is still tracked below.
			if (obj.CalculatedRights)
			{
				var rightOld = obj.Right;
				obj.ResetRight();
				var rightNew = obj.Right;
				obj.NotifyRightChangedEvent(rightOld, rightNew);
			}

			if (((IStateOwnership)obj).IsCreated == false)
			{
				Manager.TrackChangeRight((ICoreObject)obj);
			}
		}

		void IAccessControlManager.RemoveRight(IAccessControlSubject subject, IAccessControlObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}

			AccessControlManager.RemoveRight(subject, obj);

			// Same conditional refresh as SetRight. The old/new pair comes from reading Right
			// around ResetRight.
			if (obj.CalculatedRights)
			{
				var rightOld = obj.Right;
				obj.ResetRight();
				var rightNew = obj.Right;
				obj.NotifyRightChangedEvent(rightOld, rightNew);
			}

			if (((IStateOwnership)obj).IsCreated == false)
			{
				Manager.TrackChangeRight((ICoreObject)obj);
			}
		}
		#endregion
		#region Доступ по умолчанию
		Right IAccessControlManager.GetDefaultRight(CoreObjectIdentifier objectId)
		{
			return AccessControlManager.GetDefaultRight(objectId);
		}

		Right IAccessControlManager.GetDefaultRight(IAccessControlObject obj)
		{
			return AccessControlManager.GetDefaultRight(obj);
		}

		void IAccessControlManager.SetDefaultRight(IAccessControlObject obj, Right right)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}
			AccessControlManager.SetDefaultRight(obj, right);
			// A default right affects the computed right only through the reset, so objects
			// without CalculatedRights just get tracked.
			if (obj.CalculatedRights)
			{
				var rightOld = obj.Right;
				obj.ResetRight();
				var rightNew = obj.Right;
				obj.NotifyRightChangedEvent(rightOld, rightNew);
			}
			if (((IStateOwnership)obj).IsCreated == false)
			{
				Manager.TrackChangeRight((ICoreObject)obj);
			}
		}

		void IAccessControlManager.RemoveDefaultRight(IAccessControlObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}
			AccessControlManager.RemoveDefaultRight(obj);

			// Removal follows the same refresh-then-track order as SetDefaultRight.
			if (obj.CalculatedRights)
			{
				var rightOld = obj.Right;
				obj.ResetRight();
				var rightNew = obj.Right;
				obj.NotifyRightChangedEvent(rightOld, rightNew);
			}

			if (((IStateOwnership)obj).IsCreated == false)
			{
				Manager.TrackChangeRight((ICoreObject)obj);
			}
		}

		/// <summary>
		/// Class-level default-right methods only forward. No object of that class is reset or
		/// tracked here.
		/// </summary>
		Right IAccessControlManager.GetDefaultRightForClass(int classId)
		{
			return AccessControlManager.GetDefaultRightForClass(classId);
		}


		Right IAccessControlManager.GetDefaultRightForClass(IRunTimeClass cls)
		{
			return AccessControlManager.GetDefaultRightForClass(cls);
		}

		void IAccessControlManager.SetDefaultRightForClass(int classId, Right right)
		{
			AccessControlManager.SetDefaultRightForClass(classId, right);
		}

		void IAccessControlManager.SetDefaultRightForClass(IRunTimeClass cls, Right right)
		{
			AccessControlManager.SetDefaultRightForClass(cls, right);
		}

		/// <summary>
		/// Unlike the IRunTimeClass overload, this takes a short class id, while the getter and
		/// setter take int.
		/// </summary>
		void IAccessControlManager.RemoveDefaultRightForClass(short classId)
		{
			AccessControlManager.RemoveDefaultRightForClass(classId);
		}


		void IAccessControlManager.RemoveDefaultRightForClass(IRunTimeClass cls)
		{
			AccessControlManager.RemoveDefaultRightForClass(cls);
		}

		#endregion
		#region Доступ к членам объекта по умолчанию

		Right IAccessControlManager.GetMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName)
		{
			return AccessControlManager.GetMemberRight(subject, obj, memberName);
		}

		Right IAccessControlManager.GetMemberRight(IAccessControlSubject subject, CoreObjectIdentifier objectId, string memberName)
		{
			return AccessControlManager.GetMemberRight(subject, objectId, memberName);
		}

		Dictionary<CoreObjectIdentifier, Right> IAccessControlManager.GetMemberRights(IAccessControlObject obj, string memberName)
		{
			return AccessControlManager.GetMemberRights(obj, memberName);
		}

		Dictionary<CoreObjectIdentifier, Right> IAccessControlManager.GetMemberRights(CoreObjectIdentifier objectId, string memberName)
		{
			return AccessControlManager.GetMemberRights(objectId, memberName);
		}

		/// <summary>
		/// The member-right setters and removers need obj to be a CoreObject. The cast throws
		/// InvalidCastException otherwise, and the member name is checked before anything is
		/// stored.
		/// </summary>
		void IAccessControlManager.SetMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName, Right right)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}
			var coreObject = (CoreObject)obj;
			if (!coreObject.ContainsMember(memberName))
			{
				throw new MemberNotFoundException(memberName);
			}
			// The right is stored before the member is fetched, so NeedCalculateRight marks the
			// member against the already updated assignments.
			AccessControlManager.SetMemberRight(subject, obj, memberName, right);
			var member = coreObject.GetMember(memberName);
			if (member.CalculateRight)
			{
				// The member's current right is captured with null arguments before it is flagged
				// for recalculation.
				var oldRight = member.GetRight(null, null);
				member.NeedCalculateRight();
				// The event reports the assigned right as the new value rather than a recomputed
				// one. The object's event is used, not a member-specific one.
				coreObject.NotifyRightChangedEvent(oldRight, right);
			}
			if (((IStateOwnership)obj).IsCreated == false)
			{
				Manager.TrackChangeRight((ICoreObject)obj);
			}

		}
		void IAccessControlManager.RemoveMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}
			var coreObject = (CoreObject)obj;
			if (!coreObject.ContainsMember(memberName))
			{
				throw new MemberNotFoundException(memberName);
			}
			AccessControlManager.RemoveMemberRight(subject, obj, memberName);
			var member = coreObject.GetMember(memberName);
			if (member.CalculateRight)
			{
				var oldRight = member.GetRight(null, null);
				member.NeedCalculateRight();
				// After removal the new value in the event is a fixed Right(1), not the member's
				// recomputed right.
				coreObject.NotifyRightChangedEvent(oldRight, new Right(1));
			}
			if (((IStateOwnership)obj).IsCreated == false)
			{
				Manager.TrackChangeRight((ICoreObject)obj);
			}

		}

		Right IAccessControlManager.GetDefaultMemberRight(CoreObjectIdentifier objectId, string memberName)
		{
			return AccessControlManager.GetDefaultMemberRight(objectId, memberName);
		}

		Right IAccessControlManager.GetDefaultMemberRight(IAccessControlObject obj, string memberName)
		{
			return AccessControlManager.GetDefaultMemberRight(obj, memberName);
		}

		/// <summary>
		/// Default member right for one object, with the same checks as SetMemberRight. The event's
		/// new value is the right that was passed in.
		/// </summary>
		void IAccessControlManager.SetDefaultMemberRight(IAccessControlObject obj, string memberName, Right right)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}
			var coreObject = (CoreObject)obj;
			if (!coreObject.ContainsMember(memberName))
			{
				throw new MemberNotFoundException(memberName);
			}
			AccessControlManager.SetDefaultMemberRight(obj, memberName, right);
			var member = coreObject.GetMember(memberName);
			if (member.CalculateRight)
			{
				var oldRight = member.GetRight(null, null);
				member.NeedCalculateRight();
				coreObject.NotifyRightChangedEvent(oldRight, right);
			}
			if (((IStateOwnership)obj).IsCreated == false)
			{
				Manager.TrackChangeRight((ICoreObject)obj);
			}
		}

		void IAccessControlManager.RemoveDefaultMemberRight(IAccessControlObject obj, string memberName)
		{

			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}
			var coreObject = (CoreObject)obj;
			if (!coreObject.ContainsMember(memberName))
			{
				throw new MemberNotFoundException(memberName);
			}
			AccessControlManager.RemoveDefaultMemberRight(obj, memberName);
			var member = coreObject.GetMember(memberName);
			if (member.CalculateRight)
			{
				var oldRight = member.GetRight(null, null);
				member.NeedCalculateRight();
				// As in RemoveMemberRight, listeners receive Right(1) as the new value.
				coreObject.NotifyRightChangedEvent(oldRight, new Right(1));
			}
			if (((IStateOwnership)obj).IsCreated == false)
			{
				Manager.TrackChangeRight((ICoreObject)obj);
			}
		}

		Right IAccessControlManager.GetDefaultMemberRightForClass(int classId, string memberName)
		{
			return AccessControlManager.GetDefaultMemberRightForClass(classId, memberName);
		}

		Right IAccessControlManager.GetDefaultMemberRightForClass(IRunTimeClass cls, string memberName)
		{
			return AccessControlManager.GetDefaultMemberRightForClass(cls, memberName);
		}

		/// <summary>
		/// Only the member's existence on the class is checked before storing. No object is
		/// refreshed or tracked.
		/// </summary>
		void IAccessControlManager.SetDefaultMemberRightForClass(IRunTimeClass cls, string memberName, Right right)
		{
			if (!cls.ContainsMember(memberName))
			{
				throw new MemberNotFoundException(memberName);
			}
			AccessControlManager.SetDefaultMemberRightForClass(cls, memberName, right);
		}

		void IAccessControlManager.SetDefaultMemberRightForClass(short classId, string memberName, Right right)
		{
			// An id equal to RunTimeConst.EmptyClassId is rejected with ArgumentNullException,
			// raised as if the class were null.
			if (classId == RunTimeConst.EmptyClassId)
			{
				throw new ArgumentNullException(nameof(classId));
			}
			AccessControlManager.SetDefaultMemberRightForClass(classId, memberName, right);

		}

		void IAccessControlManager.RemoveDefaultMemberRightFromClass(IRunTimeClass cls, string memberName)
		{
			// Removing a member default from a class fails with MemberNotFoundException when the
			// class has no such member.
			if (!cls.ContainsMember(memberName))
			{
				throw new MemberNotFoundException(memberName);
			}
			AccessControlManager.RemoveDefaultMemberRightFromClass(cls, memberName);
		}

		public void RemoveDefaultMemberRightFromClass(short classId, string memberName)
		{
			// Same EmptyClassId guard as the short-id setter. Member existence is not checked in
			// this overload.
			if (classId == RunTimeConst.EmptyClassId)
			{
				throw new ArgumentNullException(nameof(classId));
			}
			AccessControlManager.RemoveDefaultMemberRightFromClass(classId, memberName);
		}
		#endregion


		#region Ссылки исходящие
		/// <summary>
		/// Получить ссылки для объекта
		/// </summary>
		public List<CoreObjectIdentifier> GetLinkReferences(Guid tag, CoreObjectIdentifier obj)
		{
			// Returns the wrapped manager's list of referenced object identifiers for the tag.
			return AccessControlManager.GetLinkReferences(tag, obj);
		}

		Right IAccessControlManager.GetSourceLinkRight(Guid tag, IAccessControlSubject subject, CoreObjectIdentifier objectId)
		{
			return AccessControlManager.GetSourceLinkRight(tag, subject, objectId);
		}

		Right IAccessControlManager.GetSourceLinkRight(Guid tag, IAccessControlSubject subject, IAccessControlObject obj)
		{
			return AccessControlManager.GetSourceLinkRight(tag, subject, obj);
		}

		/// <summary>
		/// Source-link changes notify the object through NotifySourceLinkRightChangedEventSimple
		/// but are not passed to Manager.TrackChangeRight.
		/// </summary>
		void IAccessControlManager.SetSourceLinkRight(Guid tag, IAccessControlSubject subject, IAccessControlObject obj, Right right)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}


			// The right is stored first so that handlers of the following notification see the new
			// assignment.
			AccessControlManager.SetSourceLinkRight(tag, subject, obj, right);

			((CoreObject)obj).NotifySourceLinkRightChangedEventSimple();
		}

		void IAccessControlManager.RemoveSourceLinkRight(Guid tag, IAccessControlSubject subject, IAccessControlObject obj)
		{
			// No null check precedes this call. The notification after it assumes obj is a
			// CoreObject.
			AccessControlManager.RemoveSourceLinkRight(tag, subject, obj);
			((CoreObject)obj).NotifySourceLinkRightChangedEventSimple();
		}


		/// <summary>
		/// Clears the source-link rights of obj for one tag, then raises the same notification.
		/// </summary>
		public void RemoveSourceLinkRights(Guid tag, IAccessControlObject obj)
		{
			AccessControlManager.RemoveSourceLinkRights(tag, obj);
			((CoreObject)obj).NotifySourceLinkRightChangedEventSimple();
		}


		/// <summary>
		/// Tag-less overload that clears every source-link right of obj before notifying.
		/// </summary>
		public void RemoveSourceLinkRights(IAccessControlObject obj)
		{
			AccessControlManager.RemoveSourceLinkRights(obj);
			((CoreObject)obj).NotifySourceLinkRightChangedEventSimple();
		}

		#endregion
		#region Блокировки
		/// <summary>
		/// Lock, Unlock and TryLock only pass through. Pairing Lock with Unlock is left to the
		/// caller, and TryLock reports whether the lock was taken within the time span.
		/// </summary>
		public void Lock()
		{
			AccessControlManager.Lock();
		}

		public void Unlock()
		{
			AccessControlManager.Unlock();
		}

		public bool TryLock(TimeSpan time)
		{
			return AccessControlManager.TryLock(time);
		}

		/// <summary>
		/// The conflict checks and Update overloads pass the package and logChanges flag through.
		/// Their results come straight from the wrapped manager.
		/// </summary>
		public bool PostUpdateCheckConflict(UpdatePackage package)
		{
			return AccessControlManager.PostUpdateCheckConflict(package);
		}

		public bool PreUpdateCheckConflict(UpdatePackage package, bool logChanges)
		{
			return AccessControlManager.PreUpdateCheckConflict(package, logChanges);
		}

		public bool Update(UpdatePackage package, bool logChanges)
		{
			return AccessControlManager.Update(package, logChanges);
		}

		/// <summary>
		/// The parameterless Update forwards without resetting rights in Manager.
		/// </summary>
		public void Update()
		{
			AccessControlManager.Update();
		}

		#endregion


		#region IDisposable
		/// <summary>
		/// The body is empty, so disposing the adapter does not dispose the wrapped
		/// AccessControlManager or Manager.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}
}

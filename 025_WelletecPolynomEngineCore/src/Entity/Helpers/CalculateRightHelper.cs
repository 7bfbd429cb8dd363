/*
 * Computes access rights for core objects and their members, and enforces them for reads and
 * writes. Rights are stored on the objects themselves: an object's Right and CalculatedRights, and
 * each member's right. The single-object methods return a right, while the batched methods write
 * rights onto the objects and only call the access-control manager when more than MinCountObjects
 * objects still need a result. The check methods fall back from a member's Auto right to the
 * object's right. ResetAllRights and ResetCalculateRight save the current rights, clear them,
 * recompute them through the batched methods, and then raise change events.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Helpers;

/// <summary>
/// Вспомогательный класс для расчета прав доступа к объектам и атрибутам.
/// </summary>
internal class CalculateRightHelper
{
	/// <summary>
	/// Минимальное количество объектов однород метода менеджера расчета прав.
	/// </summary>
	private const int MinCountObjects = 20;

	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="CalculateRightHelper"/>.
	/// </summary>
	/// <param name="accessControlManager">Менеджер доступа.</param>
	public CalculateRightHelper(IAccessControlManager accessControlManager)
	{
		AccessControlManager = accessControlManager;
	}

	/// <summary>
	/// Возвращает менеджер доступа.
	/// </summary>
	public IAccessControlManager AccessControlManager { get; }

	#region object

	/// <summary>
	/// Выполняет расчет прав на объект.
	/// </summary>
	/// <param name="reference">Объект, для которого необходимо рассчитать права.</param>
	/// <returns>Рассчитанное права на объект, или по умолчанию, если необходимо было рассчитать.</returns>
	public Right CalculateRightObject(ICoreObject reference)
	{
		// Transient objects get full read/write rights without asking the access-control manager.
		if(reference.IsTransient)
		{
			return new Right(
				read: true,
				write: true
			);
		}

		return AccessControlManager.CalculateRight(reference);
	}

	/// <summary>
	/// Выполняет расчет прав для множества объектов. Свяфно с загрузкой объектов в фазах.
	/// </summary>
	/// <param name="objects">Множество объектов ядра.</param>
	public void CalculateRightObjects(IReadOnlyCollection<ICoreObject> objects)
	{
		// A collection of MinCountObjects (20) or fewer returns without changing any object. For
		// example, 20 objects do nothing and 21 continue.
		if(objects.Count <= MinCountObjects)
		{
			return;
		}

		// In an administration session, every access-controlled object without calculated rights
		// gets read/write, and the manager is not called.
		if(AccessControlManager.IsAdministrationSession)
		{
			foreach(var item in objects)
			{
				if(item is IAccessControlObject cro && !cro.CalculatedRights)
				{
					cro.Right = new Right(
						read: true,
						write: true
					);
				}
			}

			return;
		}

		var count = 0;
		foreach(var item in objects)
		{
			if(item is IAccessControlObject cro && !cro.CalculatedRights)
			{
				// Objects being created get read/write here and are not counted toward the batch.
				if(item.IsCreating)
				{
					cro.Right = new Right(
						read: true,
						write: true
					);
				}
				else
				{
					count++;
				}
			}
		}

		// This second threshold counts only objects that still need a manager result. For example,
		// 30 objects with 12 being created leave 18 to calculate; 18 is not above 20, so nothing
		// more is computed.
		if(count <= MinCountObjects)
		{
			return;
		}

		using var toCalculate = new ManagedBag<CoreObject>(count, clear: true);
		// Cast<CoreObject> throws InvalidCastException if any element is not a CoreObject. The
		// filter reads CalculatedRights again, after the loop above has run.
		toCalculate.AddRange(objects.Cast<CoreObject>().Where(t => !t.CalculatedRights));
		using var identifiers = new ManagedBag<CoreObjectIdentifier>(toCalculate.Count, clear: true);
		identifiers.AddRange(toCalculate.Select(t => t.Identifier));

		// All pending identifiers are sent in a single batched call instead of one call per
		// object.
		var calculate = AccessControlManager.CalculateRight(identifiers);

		if(calculate.Count == 0)
		{
			return;
		}

		foreach(var item in toCalculate)
		{
			var right = calculate[item.Identifier];

			// A default entry leaves the object's existing Right unchanged.
			if (right.IsDefault)
			{
				continue;
			}

			item.Right = right.Right;
		}
	}
	#endregion

	#region member

	/// <summary>
	/// Выполняет расчет прав на атрибут.
	/// </summary>
	/// <param name="obj">Объект.</param>
	/// <param name="member">Атрибут.</param>
	/// <returns>Рассчитанное права на атрибут, или по умолчанию, если необходимо было рассчитать.</returns>
	public Right CalculateRightMember(ICoreObject obj, IRunTimeClassifierMember member)
	{
		if(obj.IsCreating)
		{
			return new Right(
				read: true,
				write: true
			);
		}

		// Plain attributes and navigable roles are checked by the manager by member name.
		// Non-navigable roles get read/write.
		if(member is not IRunTimeRole role || role.IsNavigable)
		{
			return AccessControlManager.CalculateMemberRight(obj, member.Name);
		}

		return new Right(
			read: true,
			write: true
		);
	}

	/// <summary>
	/// Выполняет расчет прав для множества объектов по атрибуту.
	/// </summary>
	/// <param name="objects">Множество объектов ядра, для которых необходимо рассчитать атрибут.</param>
	/// <param name="member">Атрибут.</param>
	public void CalculateRightMember(
		IReadOnlyCollection<ICoreObject> objects,
		IRunTimeClassifierMember member)
	{
		if(objects.Count <= MinCountObjects)
		{
			return;
		}

		// In an administration session this branch sets the object's Right, not the member's
		// right.
		if(AccessControlManager.IsAdministrationSession)
		{
			foreach(ICoreObject item in objects)
			{
				if(item is not IAccessControlObject obj || obj.CalculatedRights)
				{
					continue;
				}

				obj.Right = new Right(
					read: true,
					write: true
				);
			}

			return;
		}

		var count = 0;
		foreach(CoreObject item in objects.Cast<CoreObject>())
		{
			ICoreObjectMember cmember = item.GetMember(member); 
			// Members whose right is already calculated are skipped, both in this count and in the
			// filter below.
			if(cmember.CalculateRight)
			{
				continue;
			}

			if(item.IsCreating)
			{
				cmember.SetRight(new Right(
					read: true,
					write: true));
			}
			else
			{
				count++;
			}
		}

		if(count <= MinCountObjects)
		{
			return;
		}

		using var toCalculate = new ManagedBag<CoreObject>(count, clear: true);
		toCalculate.AddRange(objects.Cast<CoreObject>().Where(t => !t.GetMember(member).CalculateRight));
		using var identifiers = new ManagedBag<CoreObjectIdentifier>(toCalculate.Count, clear: true);
		identifiers.AddRange(toCalculate.Select(t => t.Identifier));

		// The first pass asks for the right of this specific member on every pending object.
		var calculate = AccessControlManager.CalculateRight(identifiers, member.Name);

		if(calculate.Count > 0)
		{
			// The copy is iterated because toCalculate and identifiers are cleared and then
			// refilled with only the Auto results, which go to an object-level second pass.
			using var toCalculateCopy = toCalculate.ToManagedBag();
			toCalculate.Clear();
			identifiers.Clear();
			foreach(var item in toCalculateCopy)
			{
				var cmember = item.GetMember(member);
				var right = calculate[item.Identifier];
				// An Auto result means the member follows its object, so the object's right has to
				// be calculated.
				if(right.Right.IsAuto)
				{
					toCalculate.Add(item);
					identifiers.Add(item.Identifier);
				}
				else if(right.IsDefault)
				{
					// For a default result, the member takes the object's current right unless
					// that right is Auto, in which case it takes the returned right.
					var current = item.Right;
					cmember.SetRight(current.IsAuto ? right.Right : current);
				}
				else
				{
					cmember.SetRight(right.Right);
				}
			}
		}

		// If the first call returned nothing, both bags still hold every pending object, so all of
		// them go to the object-level pass. Again, nothing is done for 20 or fewer.
		if(identifiers.Count <= MinCountObjects)
		{
			return;
		}

		calculate = AccessControlManager.CalculateRight(identifiers);
		if(calculate.Count <= 0)
		{
			return;
		}

		foreach(var item in toCalculate)
		{
			var cmember = item.GetMember(member);
			var right = calculate[item.Identifier];

			var member_right = new Right(
					read: true,
					write: true
			);
			// An object whose rights are already calculated leaves the member with the read/write
			// set just above. Otherwise, a non-default result is stored on both the object and the
			// member.
			if(!item.CalculatedRights)
			{
				if (right.IsDefault)
				{
					member_right = item.Right;
				}
				else
				{
					item.Right = right.Right;
					member_right = right.Right;
				}
			}

			cmember.SetRight(member_right);
		}
	}

	/// <summary>
	/// Проверяет права поля объекта на запись.
	/// </summary>
	/// <param name="obj">Объект.</param>
	/// <param name="member">Атрибут.</param>
	public void CheckAccessObjectMemberWrite(ICoreObject obj, IRunTimeClassifierMember member)
	{
		Right right = obj.GetMemberRight(member);
		// An Auto member right defers to the object's right. The cast throws if the object is not
		// an IAccessControlObject.
		if(right.IsAuto)
		{
			right = ((IAccessControlObject)obj).Right;

			if(!right.IsWrite)
			{
				throw new AccessWriteDeniedException();
			}

			return;
		}

		if(!right.IsWrite)
		{
			throw new AccessWriteDeniedException();
		}
	}

	/// <summary>
	/// Проверяет права поля объекта на чтение.
	/// </summary>
	/// <param name="obj">Объект.</param>
	/// <param name="member">Атрибут.</param>
	public bool TryCheckAccessObjectMemberRead(ICoreObject obj, IRunTimeClassifierMember member)
	{
		// Works like the write check but returns the read flag instead of throwing.
		Right right = obj.GetMemberRight(member);
		if(right.IsAuto)
		{
			right = ((IAccessControlObject)obj).Right;
		}

		return right.IsRead;
	}
	#endregion

	/// <summary>
	/// Проверяет права доступа на изменение объекта.
	/// </summary>
	/// <param name="reference">Объект.</param>
	public void CheckAccessObjectWrite(ICoreObject reference)
	{
		// The right is read from the object as it stands; nothing is recalculated here.
		Right right = ((IAccessControlObject)reference).Right;
		if(!right.IsWrite)
		{
			throw new AccessWriteDeniedException();
		}
	}

	/// <summary>
	/// Сбрасывает расчитанные права для всех объектов.
	/// </summary>
	/// <param name="manager">Менеджер ядра.</param>
	public void ResetAllRights(CoreObjectManager manager)
	{
		EventHelper events = EventHelperFactory.EnsureEventHelper(manager);

		try
		{
			// The cache groups objects by a short class key. Groups whose class the model manager
			// cannot resolve are skipped.
			foreach(KeyValuePair<short, List<ICoreObject>> t in manager.Repository.ObjectCache.GetObjects())
			{
				if(manager.ModelManager.TryGetClass(t.Key, out IRunTimeClass cls))
				{
					ResetCalculateRight(t.Value, cls, events);
				}
			}

			// Events are emitted only after every group has been reset. If an exception occurs,
			// Emit is skipped, but the helper is still released in finally.
			events.Emit();
		}
		finally
		{
			EventHelperFactory.ReleaseEventHelper(events);
		}
	}

	/// <summary>
	/// Сбрасывает расчитанные права объектов.
	/// </summary>
	/// <param name="objects">Список объектов.</param>
	/// <param name="cls">Класс.</param>
	/// <param name="events">Вспомогательный класс по событиям.</param>
	public void ResetCalculateRight(List<ICoreObject> objects, IRunTimeClass cls, EventHelper events)
	{
		// Holds each valid object's previous object right and member rights, used to detect
		// changes after recalculation.
		var beforeValues = new Dictionary<ICoreObject, Tuple<Right, Dictionary<IRunTimeClassifierMember, Right>>>();

		foreach(ICoreObject obj in objects)
		{
			// Invalid objects are neither reset nor recalculated, and no events are raised for
			// them.
			if(!obj.IsValid)
			{
				continue;
			}

			Right objRight = obj.Right;

			var memberRights = new Dictionary<IRunTimeClassifierMember, Right>();
			foreach(IRunTimeClassifierMember member in cls.AllMembers)
			{
				Right mRight = obj.GetMemberRight(member);
				// Dictionary.Add throws ArgumentException if cls.AllMembers yields the same member
				// twice. The same applies below to an object listed twice.
				memberRights.Add(member, mRight);
			}

			beforeValues.Add(obj, new Tuple<Right, Dictionary<IRunTimeClassifierMember, Right>>(objRight, memberRights));
			obj.ResetRight();
		}

		// The object pass runs before the member passes, because member results can fall back to
		// the object's right. For 20 or fewer objects, the batched methods leave the rights as
		// ResetRight set them.
		CalculateRightObjects(beforeValues.Keys);
		foreach(IRunTimeClassifierMember member in cls.AllMembers)
		{
			CalculateRightMember(beforeValues.Keys.ToList(), member);
		}

		foreach(KeyValuePair<ICoreObject, Tuple<Right, Dictionary<IRunTimeClassifierMember, Right>>> t in beforeValues)
		{
			ICoreObject obj = t.Key;
			Right objOldRight = t.Value.Item1;
			Right objNewRight = obj.Right;
			// An object event is raised only when the right's Value differs.
			if(objOldRight.Value != objNewRight.Value)
			{
				events.NotifyRightChangedEvent(obj, objOldRight, objNewRight);
			}

			foreach(KeyValuePair<IRunTimeClassifierMember, Right> memberRight in t.Value.Item2)
			{
				IRunTimeClassifierMember member = memberRight.Key;
				Right memberValueBefore = memberRight.Value;
				Right memberValueAfter = obj.GetMemberRight(member);

				// A member event is raised for every member, with no comparison of the before and
				// after values.
				events.NotifyMemberRightChangedEvent(obj, member, memberValueBefore, memberValueAfter);
			}
		}
	}
}

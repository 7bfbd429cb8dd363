using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
  // Права на объект справочника/документа, справочника документов и документа делопроизводства
  public class StructureRight : IStructureRight
  {
    /// <summary>
    /// Создает новый объект.
    /// </summary>
    /// <param name="subscriptionsManager">Менеджер подписок подсистемы событий.</param>
    /// <param name="registry">Реестр моделей.</param>
    /// <param name="className">Имя типа объекта.</param>
    public StructureRight(ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry, string className = null)
    {
      // A null className falls back to "StructureRight", so the type id comes from this class name
      // unless a caller passes another one.
      var objectId = registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(className ?? "StructureRight");
      TypeId = objectId.TypeId;
      ObjectId = objectId.Id;
      SubscriptionsManager = subscriptionsManager;
      // MembersFactory must be set before any member property is read, because every lazy member
      // getter below calls it on first access.
      MembersFactory = registry.CommonModelRegistry.MembersFactory;
    }

    /// <summary>
    /// Возвращает менеджер подписок подсистемы событий.
    /// </summary>
    public ISubscriptionsManager SubscriptionsManager { get; }

    /// <summary>
    /// Возвращает фабрика свойств.
    /// </summary>
    protected IMembersFactory MembersFactory { get; }

    /// <summary>
    /// Each backing field stays null until its property is first read. The member is then built
    /// once and reused, so its derive and subscribe delegates are bound on first use.
    /// </summary>
    private ICalculatedMember<bool> _canChangeCreatingDeletingMember;

    /// <summary>
    /// Хранимое свойство или производное свойство триггерного типа доступности свойства для изменения правом "Создание/удаление" определяет возможность изменения правом "Создание/удаление".
    /// </summary>
    private ICalculatedMember<bool> CanChangeCreatingDeletingMember
      => _canChangeCreatingDeletingMember ?? (_canChangeCreatingDeletingMember =
        MembersFactory.CreateCalculatedMember(this, DeriveCanChangeCreatingDeleting, nameof(CanChangeCreatingDeleting), SubscribeCanChangeCreatingDeleting));

    /// <summary>
    /// Доступность свойства для изменения правом "Создание/удаление" определяет возможность изменения правом "Создание/удаление".
    /// </summary>
    public bool CanChangeCreatingDeleting
      => CanChangeCreatingDeletingMember.Value;

    private ICalculatedMember<bool> _canChangeReadMember;

    /// <summary>
    /// Хранимое свойство или производное свойство триггерного типа доступности свойства для изменения правом "Чтение" определяет возможность изменения правом "Чтение".
    /// </summary>
    private ICalculatedMember<bool> CanChangeReadMember
      => _canChangeReadMember ?? (_canChangeReadMember =
        MembersFactory.CreateCalculatedMember(this, DeriveCanChangeRead, nameof(CanChangeRead), SubscribeCanChangeRead));

    /// <summary>
    /// Доступность свойства для изменения правом "Чтение" определяет возможность изменения правом "Чтение".
    /// </summary>
    public bool CanChangeRead
      => CanChangeReadMember.Value;

    private ICalculatedMember<bool> _canChangeReadWriteMember;

    /// <summary>
    /// Хранимое свойство или производное свойство триггерного типа доступности свойства для изменения правом "Чтение-запись" определяет возможность изменения правом "Чтение-запись".
    /// </summary>
    private ICalculatedMember<bool> CanChangeReadWriteMember
      => _canChangeReadWriteMember ?? (_canChangeReadWriteMember =
        MembersFactory.CreateCalculatedMember(this, DeriveCanChangeReadWrite, nameof(CanChangeReadWrite), SubscribeCanChangeReadWrite));

    /// <summary>
    /// Доступность свойства для изменения правом "Чтение-запись" определяет возможность изменения правом "Чтение-запись".
    /// </summary>
    public bool CanChangeReadWrite
      => CanChangeReadWriteMember.Value;

    private ICalculatedMember<bool> _creatingDeletingMember;

    /// <summary>
    /// This member is given a reverse-derive delegate, so assigning CreatingDeleting writes through
    /// to RealRight. The CanChange members get none and stay read-only.
    /// </summary>
    private ICalculatedMember<bool> CreatingDeletingMember
      => _creatingDeletingMember ?? (_creatingDeletingMember =
        MembersFactory.CreateCalculatedMember(this, DeriveCreatingDeleting, nameof(CreatingDeleting), SubscribeCreatingDeleting, ReverseDeriveCreatingDeleting));

    /// <summary>
    /// Хранимое свойство или производное свойство триггерного типа свойства "Создание/удаление" определяет наличие права "Создание/удаление".
    /// </summary>
    public bool CreatingDeleting
    {
      get
      {
        // The value comes from the calculated member, which calls DeriveCreatingDeleting and
        // yields false while RealRight is null.
        return CreatingDeletingMember.Value;
      }
      set
      {
        // The assignment runs ReverseDeriveCreatingDeleting. If RealRight is null, the value is
        // not stored anywhere and the next read is still false.
        CreatingDeletingMember.Value = value;
      }
    }

    /// <summary>
    /// This member derives from the Rights collection of Security.ReferenceSecurity, not from
    /// RealRight.
    /// </summary>
    private ICalculatedMember<bool> _isOverriddenByReferenceAdministratorRightMember;

    /// <summary>
    /// Производное свойство триггерного типа свойство "Права отменены по записи ""Администратор системы"" в разделе ""Ссылочная защита""" необходимо для определения того, что все права анулированы по записи прав в разделе структурной защиты.
    /// </summary>
    private ICalculatedMember<bool> IsOverriddenByReferenceAdministratorRightMember
      => _isOverriddenByReferenceAdministratorRightMember ?? (_isOverriddenByReferenceAdministratorRightMember =
        MembersFactory.CreateCalculatedMember(this, DeriveIsOverriddenByReferenceAdministratorRight, nameof(IsOverriddenByReferenceAdministratorRight), SubscribeIsOverriddenByReferenceAdministratorRight));

    /// <summary>
    /// Свойство "Права отменены по записи ""Администратор системы"" в разделе ""Ссылочная защита""" необходимо для определения того, что все права анулированы по записи прав в разделе структурной защиты.
    /// </summary>
    public bool IsOverriddenByReferenceAdministratorRight
      => IsOverriddenByReferenceAdministratorRightMember.Value;

    private ICalculatedMember<bool> _readMember;

    /// <summary>
    /// Хранимое свойство или производное свойство триггерного типа свойства "Чтение" определяет наличие права "Чтение".
    /// </summary>
    private ICalculatedMember<bool> ReadMember
      => _readMember ?? (_readMember =
        MembersFactory.CreateCalculatedMember(this, DeriveRead, nameof(Read), SubscribeRead, ReverseDeriveRead));

    /// <summary>
    /// Хранимое свойство или производное свойство триггерного типа свойства "Чтение" определяет наличие права "Чтение".
    /// </summary>
    public bool Read
    {
      get
      {
        return ReadMember.Value;
      }
      set
      {
        ReadMember.Value = value;
      }
    }

    private ICalculatedMember<bool> _readWriteMember;

    /// <summary>
    /// Хранимое свойство или производное свойство триггерного типа свойства "Чтение-запись" определяет наличие права "Чтение-запись".
    /// </summary>
    private ICalculatedMember<bool> ReadWriteMember
      => _readWriteMember ?? (_readWriteMember =
        MembersFactory.CreateCalculatedMember(this, DeriveReadWrite, nameof(ReadWrite), SubscribeReadWrite, ReverseDeriveReadWrite));

    /// <summary>
    /// Хранимое свойство или производное свойство триггерного типа свойства "Чтение-запись" определяет наличие права "Чтение-запись".
    /// </summary>
    public bool ReadWrite
    {
      get
      {
        return ReadWriteMember.Value;
      }
      set
      {
        ReadWriteMember.Value = value;
      }
    }

    /// <summary>
    /// The member is built with CreateCalculatedMemberWeakModelObject and a null subscribe
    /// delegate. It has no publishers of its own, and members that depend on RealRight subscribe to
    /// it by name instead.
    /// </summary>
    private ICalculatedMember<IStructureRightStorable> _realRightMember;

    /// <summary>
    /// Производное свойство триггерного типа свойство необходимо для связи права объекта справочника/документа со структурным правом.
    /// </summary>
    private ICalculatedMember<IStructureRightStorable> RealRightMember
      => _realRightMember ?? (_realRightMember =
        MembersFactory.CreateCalculatedMemberWeakModelObject(this, DeriveRealRight, null, nameof(RealRight), ReverseDeriveRealRight));

    /// <summary>
    /// Свойство необходимо для связи права объекта справочника/документа со структурным правом.
    /// </summary>
    public IStructureRightStorable RealRight
    {
      get
      {
        return RealRightMember.Value;
      }
      set
      {
        // Setting RealRight raises a change on the "RealRight" member. Read, ReadWrite and
        // CreatingDeleting listen for that and re-derive against the new right.
        RealRightMember.Value = value;
      }
    }

    /// <summary>
    /// With no value assigned, RealRight stays null. Every Derive method then returns false and
    /// every ReverseDerive method drops the written value.
    /// </summary>
    private IStructureRightStorable DeriveRealRight()
      => null;

    /// <summary>
    /// It always returns true and does nothing else, so any IStructureRightStorable, including
    /// null, is accepted as the linked right.
    /// </summary>
    private bool ReverseDeriveRealRight(IStructureRightStorable value)
      => true;

    /// <summary>
    /// Обратная ссылка
    /// </summary>
    public IStructureSecurity Security { get; set; }

    /// <summary>
    /// Возращает субъект доступа, которому принадлежит право на объект
    /// </summary>
    public ISecurityAccessSubject Subject
      => RealRight?.Subject;

    /// <summary>
    /// Идентификатор объекта
    /// </summary>
    public int ObjectId { get; }

    /// <summary>
    /// Идентификатор типа объекта
    /// </summary>
    public virtual short TypeId { get; }

    /// <summary>
    /// Вычисляет производное свойство триггерного типа Доступность свойства для изменения правом "Создание/удаление" определяет возможность изменения правом "Создание/удаление".
    /// </summary>
    protected virtual bool DeriveCanChangeCreatingDeleting()
      => RealRight != null && RealRight.CanChangeCreatingDeleting;

    /// <summary>
    /// Вычисляет производное свойство триггерного типа Доступность свойства для изменения правом "Чтение" определяет возможность изменения правом "Чтение".
    /// </summary>
    protected virtual bool DeriveCanChangeRead()
      => RealRight != null && RealRight.CanChangeRead;

    /// <summary>
    /// Вычисляет производное свойство триггерного типа Доступность свойства для изменения правом "Чтение-запись" определяет возможность изменения правом "Чтение-запись".
    /// </summary>
    protected virtual bool DeriveCanChangeReadWrite()
      => RealRight != null && RealRight.CanChangeReadWrite;

    /// <summary>
    /// Вычисляет производное свойство триггерного типа Создание/удаление определяет наличие права "Создание/удаление".
    /// </summary>
    private bool DeriveCreatingDeleting()
      => RealRight != null && RealRight.CreatingDeleting;

    /// <summary>
    /// Вычисляет производное свойство триггерного типа Права отменены по записи ""Администратор системы"" в разделе ""Ссылочная защита""" необходимо для определения того, что все права анулированы по записи прав в разделе структурной защиты.
    /// </summary>
    private bool DeriveIsOverriddenByReferenceAdministratorRight()
      => Security?.ReferenceSecurity != null && Security.ReferenceSecurity.Rights.Any(right => Equals(right.Subject, Subject));

    /// <summary>
    /// Вычисляет производное свойство триггерного типа Чтение определяет наличие права "Чтение".
    /// </summary>
    private bool DeriveRead()
      => RealRight != null && RealRight.Read;

    /// <summary>
    /// Вычисляет производное свойство триггерного типа Чтение-запись определяет наличие права "Чтение-запись".
    /// </summary>
    private bool DeriveReadWrite()
      => RealRight != null && RealRight.ReadWrite;

    /// <summary>
    /// Вычисляет значение хранимого свойства или обратный вывод производного свойства триггерного типа Создание/удаление определяет наличие права "Создание/удаление".
    /// </summary>
    protected virtual bool ReverseDeriveCreatingDeleting(bool value)
    {
      // If no right is linked, the write is skipped but true is still returned, so the caller sees
      // success and the value reads back as false.
      if (RealRight != null)
        RealRight.CreatingDeleting = value;
      return true;
    }

    /// <summary>
    /// Вычисляет значение хранимого свойства или обратный вывод производного свойства триггерного типа Чтение определяет наличие права "Чтение".
    /// </summary>
    protected virtual bool ReverseDeriveRead(bool value)
    {
      // Same rule as for CreatingDeleting. With RealRight null the Read value is lost and true is
      // returned.
      if (RealRight != null)
        RealRight.Read = value;
      return true;
    }

    /// <summary>
    /// Вычисляет значение хранимого свойства или обратный вывод производного свойства триггерного типа Чтение-запись определяет наличие права "Чтение-запись".
    /// </summary>
    protected virtual bool ReverseDeriveReadWrite(bool value)
    {
      // Same rule as for CreatingDeleting. With RealRight null the ReadWrite value is lost and
      // true is returned.
      if (RealRight != null)
        RealRight.ReadWrite = value;
      return true;
    }

    /// <summary>
    /// Создает обработчики событий для свойства "Доступность свойства для изменения правом "Создание/удаление" определяет возможность изменения правом "Создание/удаление"".
    /// </summary>
    protected virtual IList<IPublisher> SubscribeCanChangeCreatingDeleting()
    {
      // The list is built again each time the subscriptions are rebuilt. While RealRight is null
      // only replacement of RealRight triggers recalculation of this member.
      List<IPublisher> result = new List<IPublisher>();
      // The proxy targets the property of the same name on RealRight, so that property name must
      // match on IStructureRightStorable.
      if (RealRight != null)
        result.Add(new MemberProxy(RealRight, nameof(CanChangeCreatingDeleting)));
      result.Add(new MemberProxy(this, nameof(RealRight)));
      return result;
    }

    /// <summary>
    /// Создает обработчики событий для свойства "Доступность свойства для изменения правом "Чтение" определяет возможность изменения правом "Чтение"".
    /// </summary>
    protected virtual IList<IPublisher> SubscribeCanChangeRead()
    {
      List<IPublisher> result = new List<IPublisher>();
      if (RealRight != null)
        result.Add(new MemberProxy(RealRight, nameof(CanChangeRead)));
      result.Add(new MemberProxy(this, nameof(RealRight)));
      return result;
    }

    /// <summary>
    /// Создает обработчики событий для свойства "Доступность свойства для изменения правом "Чтение-запись" определяет возможность изменения правом "Чтение-запись"".
    /// </summary>
    protected virtual IList<IPublisher> SubscribeCanChangeReadWrite()
    {
      List<IPublisher> result = new List<IPublisher>();
      if (RealRight != null)
        result.Add(new MemberProxy(RealRight, nameof(CanChangeReadWrite)));
      result.Add(new MemberProxy(this, nameof(RealRight)));
      return result;
    }

    /// <summary>
    /// Создает обработчики событий для свойства "Создание/удаление"
    /// </summary>
    private IList<IPublisher> SubscribeCreatingDeleting()
    {
      // Two publishers are used. The first follows CreatingDeleting on the current right, and the
      // second follows replacement of RealRight itself, so the value refreshes when the link
      // changes.
      List<IPublisher> result = new List<IPublisher>();
      if (RealRight != null)
        result.Add(new MemberProxy(RealRight, nameof(CreatingDeleting)));
      // This entry is added even when RealRight is null, so linking a right later still triggers
      // re-derivation.
      result.Add(new MemberProxy(this, nameof(RealRight)));
      return result;
    }

    /// <summary>
    /// Создает обработчики событий для свойства "Права отменены по записи ""Администратор системы"" в разделе ""Ссылочная защита""" необходимо для определения того, что все права анулированы по записи прав в разделе структурной защиты."
    /// </summary>
    private IList<IPublisher> SubscribeIsOverriddenByReferenceAdministratorRight()
    {
      // Replacement of RealRight changes Subject, so it always triggers recalculation. If Security
      // is null, no other trigger is added.
      List<IPublisher> result = new List<IPublisher>();
      result.Add(new MemberProxy(this, nameof(RealRight)));
      if (Security == null)
        return result;

      if (Security.ReferenceSecurity != null)
      {
        // The whole Rights collection is used as the publisher, so adding or removing reference
        // rights recalculates the override flag. Subject is tracked through RealRight above.
        result.Add(Security.ReferenceSecurity.Rights);
      }
      return result;
    }

    /// <summary>
    /// Создает обработчики событий для свойства "Чтение"
    /// </summary>
    private IList<IPublisher> SubscribeRead()
    {
      List<IPublisher> result = new List<IPublisher>();
      if (RealRight != null)
        result.Add(new MemberProxy(RealRight, nameof(Read)));
      // This entry is added unconditionally for the same reason as in SubscribeCreatingDeleting.
      result.Add(new MemberProxy(this, nameof(RealRight)));
      return result;
    }

    /// <summary>
    /// Создает обработчики событий для свойства "Чтение-запись"
    /// </summary>
    private IList<IPublisher> SubscribeReadWrite()
    {
      List<IPublisher> result = new List<IPublisher>();
      if (RealRight != null)
        result.Add(new MemberProxy(RealRight, nameof(ReadWrite)));
      // This entry is added unconditionally for the same reason as in SubscribeCreatingDeleting.
      result.Add(new MemberProxy(this, nameof(RealRight)));
      return result;
    }

    public bool WriteAccess
      => true;

    /// <summary>
    /// Подписывается на все производные свойства класса.
    /// </summary>
    public virtual void SignAllDerived()
    {
      // Each call forces the lazy member to be created if it does not yet exist, and subscribes it
      // to its publishers.
      CanChangeCreatingDeletingMember.SubscribeValue();
      CanChangeReadMember.SubscribeValue();
      CanChangeReadWriteMember.SubscribeValue();
      CreatingDeletingMember.SubscribeValue();
      // The override member depends on Security. If Security is assigned after this call, the
      // subscription list built here does not include ReferenceSecurity.
      IsOverriddenByReferenceAdministratorRightMember.SubscribeValue();
      ReadMember.SubscribeValue();
      ReadWriteMember.SubscribeValue();
    }

    protected void OnNeedCalculateProperty(string propertyName)
    {
      // Events go through EmitEvent, so they reach subscribers only when SubscriptionsManager is
      // not null.
      EmitEvent(new NeedCalculatePropertyEvent(propertyName));
    }

    protected void OnPropertyChanged(string propertyName)
    {
      // The event carries only the property name, and subscribers look the value up themselves.
      EmitEvent(new PropertyChangedEvent(propertyName));
    }

    /// <summary>
    /// Возвращает, можно ли в данный момент поместить событие в очередь.
    /// </summary>
    public bool CanEmit
    {
      get
      {
        // It always returns true, and assignments are ignored, so emission cannot be switched off
        // from outside.
        return true;
      }
      set
      {
      }
    }

    /// <summary>
    /// Подписчики события
    /// </summary>
    public IEnumerable<ISubscriber> Subscribers { get; set; }

    /// <summary>
    /// Помещает событие в очередь
    /// </summary>
    public void EmitEvent(Event anEvent)
    {
      // The event is emitted first, so subscribers receive the Deleted state before they are
      // detached.
      SubscriptionsManager?.EmitEvent(this, anEvent);

      // Only a StateChangedEvent with NewState equal to Deleted detaches all subscribers. Any
      // other event leaves them attached.
      if (anEvent is StateChangedEvent stateChangedEvent && stateChangedEvent.NewState == ObjectState.Deleted)
        this.UnSubscribeAllSubscribers();
    }

    /// <summary>
    /// Тип хранения объекта базы данных
    /// </summary>
    public CoreObjectStorageType StorageType
      => CoreObjectStorageType.Persistent;
  }
}

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary> Описатель свойства типа "Rtf".</summary>
  public class RtfPropertyDefinitionData
    : Wrapper.Properties.TextBasedPropertyDefinitionData,
        Wrapper.Properties.IRtfPropertyDefinitionData,
        Wrapper.Common.IPersistentPublisherData
    {
        /// <summary> Конструктор.</summary>
        protected RtfPropertyDefinitionData(Engine.Core.Interfaces.ICoreObjectManager objectManager, Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Existent) : base(objectManager, cls, identifier, storageType, state) {}

        /// <summary> Класс данного объекта в информационной модели.</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
          // The classifier is looked up by CLR type on every call and is not cached here, so each
          // static accessor below repeats this lookup. The cast throws InvalidCastException if the
          // returned classifier is not an IRunTimeClass.
          return (Engine.Runtimemodel.Interfaces.IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RtfPropertyDefinitionData));
        }

        /// <summary> Атрибут "Id".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
        {
          // Every accessor in this class picks a member by its fixed position in AllMembers. The
          // indices 0 to 18 must match the member order the model reports for this class. A member
          // inserted or moved in the model shifts every later index, and the accessor then quietly
          // returns a different member.
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
        }

        /// <summary> Атрибут "Код с учетом кода каталога".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsoluteCode
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
        }

        /// <summary> Роль "Подписчики на времясохранение данных(ей) объекта.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscribers
        {
          // The cast is the only check on the index. If the member at position 2 is an attribute
          // rather than a role, this throws InvalidCastException.
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2]; }
        }

        /// <summary> Роль "Данные(Данные) подписки на времясохранение данных(ей) объекта.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscriptionData
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3]; }
        }

        /// <summary> Атрибут "Описание объекта".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDescription
        {
          // Attributes and roles are interleaved in AllMembers: position 4 is an attribute between
          // roles 3 and 5. An index cannot be inferred from the member's kind, only from the model
          // order.
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
        }

        /// <summary> Роль "Выделенное(ые) строковое(ые) понятие(я)".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStringAttributes
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[5]; }
        }

        /// <summary> Роль "Родительский узел/Родительский каталог".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerNode
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[6]; }
        }

        /// <summary> Роль "Свойство(защитный код), для определения изменения условия сравнения по свойству".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleComparingConditionDefinitionEnd
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[7]; }
        }

        /// <summary> Роль "Защитный код, для определения измения в объекте состояния свойства.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[8]; }
        }

        /// <summary> Роль "Сведения о назначении свойству значения.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropValueOwnerImpl
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[9]; }
        }
    
        /// <summary> Роль "Реализации свойства(Реализация свойства)".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertyImplementationData
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[10]; }
        }

        /// <summary> Роль "Настройка отображения свойственного объекту(ам) свойства, или объекта-структуры (колонки).".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureItemTableSettings
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[11]; }
        }

        /// <summary> Роль "Описатель(и) колонок таблицы.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTableColumnDefinitionData
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[12]; }
        }

        /// <summary> Атрибут "Локализованное строковое представление наименования объекта".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName
        {
          // Name is at 13, after a run of roles from 5 to 12. Keep it there when roles are added
          // before it.
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[13]; }
        }

        /// <summary> Роль "Значения свойства.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropValues
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[14]; }
        }

        /// <summary> Роль "Источники(я) свойства.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInPropertySources
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[15]; }
        }

        /// <summary> Роль "Условия поиска по свойству.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInSearchConditions
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[16]; }
        }

        /// <summary> Роль "Вышестоящий родительский объект".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectOwner
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[17]; }
        }

        /// <summary> Роль "Значение".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectPropValueData
        {
          // This is the highest index this class uses. A model reporting fewer than 19 members
          // breaks this accessor first.
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[18]; }
        }

  }
}

using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    // Роль в ПЛМ. Ассоциируется с одной или несколькими учетными записями пользователей, объединяя их в одну группу, и определяет
    // права доступа пользователей, назначенных на эту роль, к работе с объектами в Системе.
    // Дополнительная информация:
    //   С объектами типа "Роль" в Системе можно выполнять следующие основные действия пользователя:
    //   Создавать, Переименовывать и Удалять
    internal class RoleImpl : SecurityAccessSubjectImpl, IRoleImpl
    {
        // Конструктор из FullMdm-объекта
        internal RoleImpl(ObjectManager objectManager, IRole fullMdmRole) : base(objectManager, Meta.Role, fullMdmRole)
        {
            // Stored separately from the base class so the members below can reach the typed role
            // interface without casting the object passed to the base constructor.
            Role = fullMdmRole;
        }

        // FullMdm-реализация
        public IRole Role { get; }

        // Дополнительные FullMdm-реализации для поддержки полиморфизма
        public IAbleToHaveChangeableName AbleToHaveChangeableName { get { return Role; } }
        /// <summary>
        /// These views return the same role object, so every interface-specific handler acts on one
        /// instance.
        /// </summary>
        public IAbleToHaveName AbleToHaveName { get { return Role; } }
        public IDeleteableApiObject DeleteableApiObject { get { return (Welletec.Polynom.Api.IDeleteableApiObject)Role; } }

        // Выполняет асинхронную операцию.
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // The base class is consulted first, so an index it claims is never handled here;
            // returning true stops the search.
            if (base.ExecuteOperation(operationImpl, index)) return true;

            if (Meta.Role.AddPositionByPosition.Match(index))
            {
                // Добавляет роли описанную должность
                var positionImpl = operationImpl.GetParamImpl<PositionImpl>(0);
                // A null position passes this check and is forwarded as null to the role; only a
                // non-null position that is no longer valid is rejected.
                positionImpl.EnsureValidOrNull(nameof(positionImpl));
                Role.AddPosition(positionImpl?.Position);
                return operationImpl.ReturnVoid();
            }

            if (Meta.Role.RemovePositionByPosition.Match(index))
            {
                // Удаляет роль у описанной должности
                var positionImpl = operationImpl.GetParamImpl<PositionImpl>(0);
                positionImpl.EnsureValidOrNull(nameof(positionImpl));
                // The role's return value is sent back to the client as the result, unlike the add
                // operations, which return nothing.
                return operationImpl.ReturnResult(Role.RemovePosition(positionImpl?.Position));
            }

            // Delete is matched through the shared deletable interface metadata rather than the
            // role's own metadata.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Удаляет данный объект Системы
                Role.Delete();
                return operationImpl.ReturnVoid();
            }

            if (Meta.Role.AddUserByUser.Match(index))
            {
                // Добавляет роли описанного пользователя
                var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
                // A null user is allowed through and forwarded as null, in the same way as
                // positions above.
                userImpl.EnsureValidOrNull(nameof(userImpl));
                Role.AddUser(userImpl?.User);
                return operationImpl.ReturnVoid();
            }

            if (Meta.Role.RemoveUserByUser.Match(index))
            {
                // Удаляет выбранную роль у описанного пользователя
                var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
                userImpl.EnsureValidOrNull(nameof(userImpl));
                return operationImpl.ReturnResult(Role.RemoveUser(userImpl?.User));
            }

            // False tells the caller that no handler at this level knows the index, so a derived
            // class or the dispatcher can try it.
            return false;
        }

        // Предоставляет коллекцию дочерних объектов интерфейса IApiObject.
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;

            // Each collection is built on demand and tied to this object; IsAlive decides whether
            // the request counts as served.
            if (Meta.Role.Users.Match(index))
            {
                // Возвращает список пользователей, которым присвоена данная роль явным образом
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Role.Users, collectionId).IsAlive();
            }

            // Unlike Users, this list also covers users reached through positions that hold the
            // role.
            if (Meta.Role.AllUsers.Match(index))
            {
                // Возвращает список всех пользователей, которым присвоена данная роль или должности, которым присвоена данная роль.
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Role.AllUsers, collectionId).IsAlive();
            }


            if (Meta.Role.Positions.Match(index))
            {
                // Возвращает список должностей, которым присвоена данная роль
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Role.Positions, collectionId).IsAlive();
            }

            return false;
        }

        // Получает значение указанного свойства.
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            // The name property belongs to the interface, so the match is scoped to the role class
            // metadata to pick the role's own index.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Role, index))
            {
                value = Role.Name;
                return true;
            }

            return false;
        }

        // Устанавливает значение указанного свойства.
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Role, index))
            {
                var currentValue = Role.Name;
                // A cast failure throws InvalidCastException if the client sends something that is
                // not a string; null is accepted.
                var newValue = (string)value;
                // The setter is skipped when the name is unchanged, so no change event is raised
                // for a no-op write.
                if (currentValue != newValue)
                {
                    Role.Name = newValue;
                }
                return true;
            }

            return false;
        }

        // Обрабатывает событие об изменении свойства, публикует соответствующие события изменения свойств API-объектов.
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only name changes are republished here; other properties are left to the base class.
            if (propertyName == nameof(IAbleToHaveChangeableName.Name))
                EnqueuePropertyEvent(Meta.Role, Meta.IntfAbleToHaveChangeableName.Name);
        }
    }
}

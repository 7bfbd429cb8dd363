/*
 * Represents an organizational department as a security element. Its name, phone and web address
 * can be read and written, while its parent department, its id and the positions and
 * sub-departments collections are read-only. Scalar properties go through the base RequestData and
 * SendData helpers with a ref to a private cache field. The collections are created on demand by
 * EnsureManagedCollection into their own fields. Creating sub-departments and positions, checking
 * and performing a move are forwarded to ProxyClient.Execute with this department as the target,
 * and Delete hands off to DeleteThis.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Подразделение
    /// </summary>
    internal class Department : SecurityElement, IDepartment
    {
        /// <summary>
        /// Создать экземпляр объекта
        /// </summary>
        public Department(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Name belongs to the changeable-name interface, so it is matched with Meta.Department
        /// passed in, unlike Phone and Web, which match on the index alone.
        /// </summary>
        string _name;

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get => RequestData(Meta.Department, Meta.IntfAbleToHaveChangeableName.Name, ref _name); set => SendData(Meta.Department, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value); }

        string _phone;

        /// <summary>
        /// Телефон
        /// </summary>
        public string Phone { get => RequestData(Meta.Department.Phone, ref _phone); set => SendData(Meta.Department.Phone, ref _phone, value); }

        string _web;

        /// <summary>
        /// Веб-адрес
        /// </summary>
        public string Web { get => RequestData(Meta.Department.Web, ref _web); set => SendData(Meta.Department.Web, ref _web, value); }

        IDepartment _superDepartment;

        /// <summary>
        /// Вышестоящее подразделение
        /// </summary>
        public IDepartment SuperDepartment => RequestData(Meta.Department.SuperDepartment, ref _superDepartment);

        /// <summary>
        /// Left null until Positions is first read; EnsureManagedCollection takes the ref so it can
        /// create and store the collection, and neither SetValue nor GetValue touches it.
        /// </summary>
        ManagedApiCollection _positions;

        /// <summary>
        /// Должности
        /// </summary>
        public IApiReadOnlyCollection<IPosition> Positions => EnsureManagedCollection<IPosition>(Meta.Department.Positions, ref _positions);

        ManagedApiCollection _subDepartments;

        /// <summary>
        /// Подразделения
        /// </summary>
        public IApiReadOnlyCollection<IDepartment> SubDepartments => EnsureManagedCollection<IDepartment>(Meta.Department.SubDepartments, ref _subDepartments);

        System.Guid _id;

        /// <summary>
        /// Идентификатор
        /// </summary>
        public System.Guid Id => RequestData(Meta.Department, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>
        /// Создать подразделение
        /// </summary>
        public IDepartment CreateSubDepartment(string name, string code = null, string description = null, string phone = null, string web = null, System.Guid? id = null)
        {
            // Optional arguments are sent as given, nulls included, in the order named by the
            // metadata member.
            return ProxyClient.Execute<IDepartment, IDepartment>(this, Meta.Department.CreateSubDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndId, name, code, description, phone, web, id);
        }

        /// <summary>
        /// Проверить возможность перемещения подразделения в владельца отдела
        /// </summary>
        /// <param name="destinationDepartmentOwner">Предполагаемый владелец отдела</param>
        /// <returns>true, если возможно перемещение</returns>
        public bool CanMoveTo(IDepartmentOwner destinationDepartmentOwner)
        {
            // This only asks; MoveTo below does not call it first, so a caller that wants the
            // check must make it separately.
            return ProxyClient.Execute<bool, IDepartment>(this, Meta.Department.CanMoveToByDestinationDepartmentOwner, destinationDepartmentOwner);
        }

        /// <summary>
        /// Переместить в нового владельца отдела
        /// </summary>
        public void MoveTo(IDepartmentOwner destinationDepartmentOwner)
        {
            ProxyClient.Execute<IDepartment>(this, Meta.Department.MoveToByDestinationDepartmentOwner, destinationDepartmentOwner);
        }

        /// <summary>
        /// Создать должность
        /// </summary>
        public IPosition CreatePosition(string name, System.Guid? id = null)
        {
            return ProxyClient.Execute<IPosition, IDepartment>(this, Meta.Department.CreatePositionByNameAndId, name, id);
        }

        /// <summary>
        /// Удалить подразделение
        /// </summary>
        public void Delete()
        {
            DeleteThis();
        }

        /// <summary>
        /// Обработать кастомное свойство
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // SecurityElement's own members are matched first; only indexes it leaves unhandled
            // reach the Department checks.
            if (base.SetValue(index, value))
                return true;

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Department, index))
            {
                _name = (string)value;
                return true;
            }
            if (Meta.Department.Phone.Match(index))
            {
                _phone = (string)value;
                return true;
            }
            if (Meta.Department.Web.Match(index))
            {
                _web = (string)value;
                return true;
            }
            if (Meta.Department.SuperDepartment.Match(index))
            {
                // The cast is to an interface, so a null parent passes through as null, while an
                // object of another type throws.
                _superDepartment = (IDepartment)value;
                return true;
            }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Department, index))
            {
                // The id is unboxed, so a null value throws here.
                _id = (System.Guid)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Обработать кастомное свойство
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // Only the three writable scalars, Name, Phone and Web, are read back here;
            // SuperDepartment, Id and the collections fall through to false.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Department, index))
            {
                value = _name;
                return true;
            }
            if (Meta.Department.Phone.Match(index))
            {
                value = _phone;
                return true;
            }
            if (Meta.Department.Web.Match(index))
            {
                value = _web;
                return true;
            }

            return false;
        }
    }
}

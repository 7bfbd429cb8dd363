/*
 * Mirrors a stored named condition as a proxy whose properties read through RequestData and write
 * through SendData on private fields. SetValue and GetValue map byte indices onto the same fields
 * after giving the base class the first chance. Name is described by the shared
 * IntfAbleToHaveChangeableName metadata and is always matched together with Meta.StoredCondition.
 * GetValue answers only for the three settable fields, and Delete hands removal to DeleteThis.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Сохраненное именованное условие.
    /// </summary>
    internal class StoredCondition : ApiObject, IStoredCondition
    {
        /// <summary>
        /// Holds the raw reference; GetValue hands it out through GetStrongApiEntity rather than as
        /// stored.
        /// </summary>
        private IPropertyOwnerScope _ownerScope;
        private string _name;
        /// <summary>
        /// Read-only: written only by SetValue and not reported by GetValue.
        /// </summary>
        private IUserOptions _userOptions;
        private ICondition _condition;

        /// <summary>
        /// Конструктор для формирования объекта в процессе
        /// </summary>
        /// <param name="apiObjectMeta">мета-данные класса объекта</param>
        /// <param name="objectId">идентификатор объекта в процессе</param>
        public StoredCondition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Область действия объекта.
        /// </summary>
        public IPropertyOwnerScope OwnerScope
        {
            get
            {
                return RequestData(Meta.StoredCondition.OwnerScope, ref _ownerScope);
            }
            set
            {
                SendData(Meta.StoredCondition.OwnerScope, ref _ownerScope, value);
            }
        }

        /// <summary>
        /// Наименование.
        /// </summary>
        public string Name
        {
            get
            {
                // The class-plus-interface overload is needed because Name's descriptor belongs to
                // the interface metadata.
                return RequestData(Meta.StoredCondition, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
            }
            set
            {
                SendData(Meta.StoredCondition, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
            }
        }

        /// <summary>
        /// Пользовательские настройки объекта.
        /// </summary>
        public IUserOptions UserOptions
        {
            get
            {
                return RequestData(Meta.StoredCondition.UserOptions, ref _userOptions);
            }
        }

        /// <summary>
        /// Условие.
        /// </summary>
        public ICondition Condition
        {
            get
            {
                return RequestData(Meta.StoredCondition.Condition, ref _condition);
            }
            set
            {
                SendData(Meta.StoredCondition.Condition, ref _condition, value);
            }
        }
        /// <summary>
        /// Удаляет сохраненное именованное условие из хранилища
        /// </summary>
        public void Delete()
        {
            // Delegates to the base DeleteThis; no field of this instance is cleared here.
            DeleteThis();
        }

        /// <summary>
        /// Returns false when no field owns the index; the casts accept null for these reference
        /// fields but throw for a value of another type.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            if (Meta.StoredCondition.OwnerScope.Match(index))
            {
                _ownerScope = (IPropertyOwnerScope)value;
                return true;
            }
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.StoredCondition, index))
            {
                _name = (string)value;
                return true;
            }
            if (Meta.StoredCondition.UserOptions.Match(index))
            {
                _userOptions = (IUserOptions)value;
                return true;
            }
            if (Meta.StoredCondition.Condition.Match(index))
            {
                _condition = (ICondition)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reference fields are wrapped through GetStrongApiEntity while Name is returned directly;
        /// UserOptions is absent, so its index yields false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            if (Meta.StoredCondition.OwnerScope.Match(index))
            {
                value = GetStrongApiEntity(_ownerScope);
                return true;
            }
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.StoredCondition, index))
            {
                value = _name;
                return true;
            }
            if (Meta.StoredCondition.Condition.Match(index))
            {
                value = GetStrongApiEntity(_condition);
                return true;
            }
            return false;
        }
    }
}

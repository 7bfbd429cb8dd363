/*
 * Exposes a stored business-process journal entry with its completion date and user task, each
 * read through the inherited RequestData using its own backing field. SetValue lets the base type
 * claim an index first, then fills whichever field matches it.
 */
namespace Welletec.Polynom.Api.Objects
{
    using Welletec.Polynom.Api.Metadata;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;
    using System;

    /// <summary>
    /// Элемент отображения бизнес-процесса в журнале бизнес-процессов, хранимый.
    /// </summary>
    internal class BusinessProcessDisplayItemStored : ApiObject, IBusinessProcessDisplayItemStored
    {
        #region Data

        /// <summary>
        /// These backing fields are passed by reference to RequestData and are also written
        /// directly by SetValue.
        /// </summary>
        private DateTime _dateOfCompletion;
        private IUserTask _userTask;

        #endregion

        public BusinessProcessDisplayItemStored(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Дата завершения бизнес-процесса.
        /// </summary>
        public DateTime DateOfCompletion
        {
            get { return RequestData(Meta.BusinessProcessDisplayItemStored.DateOfCompletion, ref _dateOfCompletion); }
        }

        /// <summary>
        /// Задача пользователя.
        /// </summary>
        public IUserTask UserTask
        {
            get { return RequestData(Meta.BusinessProcessDisplayItemStored.UserTask, ref _userTask); }
        }

        /// <summary>
        /// Returns true once the base type or this class has stored the value; false means the
        /// index matched neither the base nor either property here.
        /// </summary>
        protected override Boolean SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.BusinessProcessDisplayItemStored.DateOfCompletion.Match(index))
            {
                // Unboxing throws if value is null or is not a DateTime.
                _dateOfCompletion = (DateTime)value;
                return true;
            }

            if (Meta.BusinessProcessDisplayItemStored.UserTask.Match(index))
            {
                _userTask = (IUserTask)value;
                return true;
            }

            return false;
        }
    }
}

/*
 * Exposes a statistics entry's count and message, each read through RequestData with its own
 * backing field, and fills those fields in SetValue when values arrive by metadata index.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Элемент статистики.
    /// </summary>
    internal class StatisticItem : ApiObject, IStatisticItem
    {
        #region Поля

        /// <summary>
        /// Backing store for Count, written by SetValue and passed by reference to RequestData.
        /// </summary>
        private int _count;
        private string _message;

        #endregion

        #region Конструкторы

        /// <summary>
        /// См. <see cref="ApiObject(ApiObjectMeta,int)"/>
        /// </summary>
        /// <param name="apiObjectMeta">См. <see cref="ApiObject(ApiObjectMeta,int)"/></param>
        /// <param name="objectId">См. <see cref="ApiObject(ApiObjectMeta,int)"/></param>
        public StatisticItem(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #endregion

        #region Статистика
        /// <summary>
        /// Количество.
        /// </summary>
        public int Count
        {
            get
            {
                // The field goes by reference so RequestData can read or fill it under the Count
                // metadata.
                return RequestData(Meta.StatisticItem.Count, ref _count);
            }
        }
        /// <summary>
        /// Сообщение.
        /// </summary>
        public string Message
        {
            get
            {
                return RequestData(Meta.StatisticItem.Message, ref _message);
            }
        }

        #endregion
        
        #region Реализация ApiObject

        protected override bool SetValue(byte index, object value)
        {
            // The base class gets the index first, so its shared fields are handled before this
            // type's own.
            if (base.SetValue(index, value)) return true;

            if (Meta.StatisticItem.Count.Match(index))
            {
                // The cast throws InvalidCastException unless the value is a boxed int.
                _count = (int)value;
                return true;
            }

            if (Meta.StatisticItem.Message.Match(index))
            {
                _message = (string)value;
                return true;
            }

            // False tells the caller that no field here matches the index.
            return false;
        }


        #endregion
    }
}

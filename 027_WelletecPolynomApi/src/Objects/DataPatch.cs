/*
 * Presents a data patch as read-only properties plus an Apply action run through ProxyClient. The
 * properties are the name, a rich-text description, the creation and applied dates, the product
 * version, the applied flag and the id. Each getter passes its metadata member and a ref to a
 * private cache field to the base RequestData helper. SetValue writes those same fields when the
 * base class supplies a value by byte index. Members from shared interfaces are matched together
 * with the DataPatch metadata, while members declared on DataPatch match on the index alone.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Патч данных
    /// </summary>
    internal class DataPatch : ApiObject, IDataPatch
    {
        /// <summary>
        /// Создать экземпляр объекта
        /// </summary>
        public DataPatch(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
            // The wrapper must exist before Description or SetValue touch it, because both reach
            // into its InnerValue field; it is created once here and kept for the object's life.
            _description = new RtfString(this, Meta.DataPatch, Meta.IntfAbleToHaveDescription.Description);
        }

        string _name;

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name => RequestData(Meta.DataPatch, Meta.IntfAbleToHaveName.Name, ref _name);

        RtfString _description;

        /// <summary>
        /// Описание при необходимости актуализации данных
        /// </summary>
        public IRtfString Description
        {
            get
            {
                // Only the wrapped text is refreshed through the ref; the same RtfString instance
                // is returned on every call.
                RequestData(Meta.DataPatch, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }

        System.DateTime _dateOfCreation;

        /// <summary>
        /// Дата создания
        /// </summary>
        public System.DateTime DateOfCreation => RequestData(Meta.DataPatch.DateOfCreation, ref _dateOfCreation);

        System.DateTime _dateOfApplied;

        /// <summary>
        /// Дата выполнения
        /// </summary>
        public System.DateTime DateOfApplied => RequestData(Meta.DataPatch.DateOfApplied, ref _dateOfApplied);

        string _productVersion;

        /// <summary>
        /// Версия продукта
        /// </summary>
        public string ProductVersion => RequestData(Meta.DataPatch.ProductVersion, ref _productVersion);

        bool _applied;

        /// <summary>
        /// Актуализация выполнена
        /// </summary>
        public bool Applied => RequestData(Meta.DataPatch.Applied, ref _applied);

        System.Guid _id;

        /// <summary>
        /// Идентификатор
        /// </summary>
        public System.Guid Id => RequestData(Meta.DataPatch, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>
        /// Запустить актуализацию данных
        /// </summary>
        public void Apply() { ProxyClient.Execute<IDataPatch>(this, Meta.DataPatch.Apply); }

        /// <summary>
        /// Обработать кастомное свойство
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.IntfAbleToHaveName.Name.Match(Meta.DataPatch, index))
            {
                _name = (string)value;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.DataPatch, index))
            {
                // The text goes into the existing wrapper instead of a new RtfString, so any
                // caller already holding the instance from Description sees the updated field.
                _description.InnerValue = (string)value;
                return true;
            }
            if (Meta.DataPatch.DateOfCreation.Match(index))
            {
                _dateOfCreation = (System.DateTime)value;
                return true;
            }
            if (Meta.DataPatch.DateOfApplied.Match(index))
            {
                _dateOfApplied = (System.DateTime)value;
                return true;
            }
            if (Meta.DataPatch.ProductVersion.Match(index))
            {
                _productVersion = (string)value;
                return true;
            }
            // These casts unbox, so a null or mismatched value throws instead of being ignored.
            if (Meta.DataPatch.Applied.Match(index))
            {
                _applied = (bool)value;
                return true;
            }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.DataPatch, index))
            {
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

            // Description is the only member this override reads back, giving the base class the
            // wrapper's current text; indexes for the other fields return false.
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.DataPatch, index))
            {
                value = _description.InnerValue;
                return true;
            }

            return false;
        }
    }
}

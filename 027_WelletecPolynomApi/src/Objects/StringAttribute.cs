/*
 * Holds one string value for an attribute object; Value is read through RequestData, SetValue
 * fills it by index, and Delete hands removal to DeleteThis.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class StringAttribute : ApiObject, IStringAttribute
    {
        #region Поля

        private string _value;

        #endregion

        #region Конструкторы

        public StringAttribute(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #endregion

        #region Реализация IStringAttribute

        public string Value
        {
            get
            {
                return RequestData(Meta.StringAttribute.Value, ref _value);
            }
        }

        #endregion

        #region Реализация IDeleteableApiObject

        public void Delete()
        {
            DeleteThis();
        }

        #endregion

        #region Реализация ApiObject

        protected override bool SetValue(byte index, object value)
        {
            // Base fields are matched first, and only an index the base leaves unclaimed is tested
            // against the Value metadata.
            if (base.SetValue(index, value)) return true;

            if (Meta.StringAttribute.Value.Match(index))
            {
                _value = (string) value;
                return true;
            }

            // False leaves the index unhandled by this type.
            return false;
        }

        #endregion
    }
}

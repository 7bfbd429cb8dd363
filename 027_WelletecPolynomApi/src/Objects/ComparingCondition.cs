/*
 * Client-side object for a comparing condition: each property getter passes its meta and a backing
 * field to RequestData, and IsEnabled is the only property that also writes, through SendData.
 * SetValue and GetValue are the index-based overrides that map a meta index to a backing field.
 * Each one tries the base class first, then tests the index against this class's metas. Being
 * abstract, the class is only created through derived types.
 */
namespace Welletec.Polynom.Api.Objects
{
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;

    /// <summary>
    /// Условие сравнения.
    /// </summary>
    internal abstract class ComparingCondition : ApiObject, IComparingCondition
    {
        private IComparingConditionDefinition _comparingConditionDefinition;
        private IComparingConditionDefinitionEnd _comparingConditionDefinitionEnd;
        private bool _isEnabled;
        private bool _isMandatory;
        private string _name;

        protected ComparingCondition(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #region IComparingCondition

        /// <summary>
        /// Определение условия множественности.
        /// </summary>
        public IComparingConditionDefinition ComparingConditionDefinition
        {
            // Read-only reference, so its backing field is filled only through SetValue.
            get { return RequestData(Meta.ComparingCondition.ComparingConditionDefinition, ref _comparingConditionDefinition); }
        }

        /// <summary>
        /// Конец определения условия множественности.
        /// </summary>
        public IComparingConditionDefinitionEnd ComparingConditionDefinitionEnd
        {
            get { return RequestData(Meta.ComparingCondition.ComparingConditionDefinitionEnd, ref _comparingConditionDefinitionEnd); }
        }

        /// <summary>
        /// Включено ли условие множественности.
        /// </summary>
        public bool IsEnabled
        {
            get { return RequestData(Meta.ComparingCondition.IsEnabled, ref _isEnabled); }
            set
            {
                // SendData takes the same backing field by ref that GetValue returns for the
                // IsEnabled index.
                SendData(Meta.ComparingCondition.IsEnabled, ref _isEnabled, value);
            }
        }

        /// <summary>
        /// Является ли условие сравнения обязательным.
        /// </summary>
        public bool IsMandatory
        {
            get { return RequestData(Meta.ComparingCondition.IsMandatory, ref _isMandatory); }
        }

        /// <summary>
        /// Имя.
        /// </summary>
        public string Name
        {
            // Name is declared on the name interface, so its meta is matched together with
            // Meta.ComparingCondition, as in SetValue.
            get { return RequestData(Meta.ComparingCondition, Meta.IntfAbleToHaveName.Name, ref _name); }
        }
        #endregion

        #region Value setter-getter

        /// <summary>
        /// Base indices are checked first, so a base match returns early and the branches below are
        /// skipped. Each cast throws InvalidCastException when value has another type, rather than
        /// returning false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            else if (Meta.ComparingCondition.ComparingConditionDefinition.Match(index))
            {
                _comparingConditionDefinition = (IComparingConditionDefinition)value;
                return true;
            }
            else if (Meta.ComparingCondition.ComparingConditionDefinitionEnd.Match(index))
            {
                _comparingConditionDefinitionEnd = (IComparingConditionDefinitionEnd)value;
                return true;
            }
            else if (Meta.ComparingCondition.IsEnabled.Match(index))
            {
                _isEnabled = (bool)value;
                return true;
            }
            else if (Meta.ComparingCondition.IsMandatory.Match(index))
            {
                _isMandatory = (bool)value;
                return true;
            }
            else if (Meta.IntfAbleToHaveName.Name.Match(Meta.ComparingCondition, index))
            {
                _name = (string)value;
                return true;
            }

            // False means the index belongs to none of these properties.
            return false;
        }

        /// <summary>
        /// Only IsEnabled, the one property here with a setter, is readable by index. For every
        /// other index this returns false, even though SetValue stores it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            else if (Meta.ComparingCondition.IsEnabled.Match(index))
            {
                value = _isEnabled;
                return true;
            }

            return false;
        }

        #endregion
    }
}

/*
 * Client-side object for a comparing condition definition: a link definition with source and
 * destination ends, a comparison operation, option flags and XML metadata. Getters read through
 * RequestData into backing fields, and Name, Code, IsMandatory, Operation and Options also write
 * through SendData. SetValue stores every property except Metadata by index, and GetValue reads
 * back only the five writable ones. The raw metadata string arrives through SetValueManual, and
 * the Metadata getter deserializes it from XML on every access.
 */
namespace Welletec.Polynom.Api.Objects
{
    using System.IO;
    using System.Xml.Serialization;

    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;

    /// <summary>
    /// Определение условия множественности.
    /// </summary>
    internal class ComparingConditionDefinition : ApiObject, IComparingConditionDefinition
    {
        private string _name;
        private string _code;
        private bool _isMandatory;
        private int _operation;
        private int _options;
        private ILinkDefinition _linkDefinition;
        private IComparingConditionDefinitionEnd _source;
        private IComparingConditionDefinitionEnd _destination;
        private PropertyMixedComparisonType _currentType;
        private string _metadata;

        public ComparingConditionDefinition(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #region IComparingConditionDefinition

        /// <summary>
        /// Имя.
        /// </summary>
        public string Name
        {
            // Name and Code come from interfaces, so their metas are matched together with
            // Meta.ComparingConditionDefinition. The same pairing appears in SetValue and
            // GetValue, and all three places must stay in step.
            get { return RequestData(Meta.ComparingConditionDefinition, Meta.IntfAbleToHaveChangeableName.Name, ref _name); }
            set { SendData(Meta.ComparingConditionDefinition, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value); }
        }

        /// <summary>
        /// Код.
        /// </summary>
        public string Code
        {
            get { return RequestData(Meta.ComparingConditionDefinition, Meta.IntfCodeableApiObject.Code, ref _code); }
            set { SendData(Meta.ComparingConditionDefinition, Meta.IntfCodeableApiObject.Code, ref _code, value); }
        }

        /// <summary>
        /// Является ли свойство обязательным.
        /// </summary>
        public bool IsMandatory
        {
            get { return RequestData(Meta.ComparingConditionDefinition.IsMandatory, ref _isMandatory); }
            set { SendData(Meta.ComparingConditionDefinition.IsMandatory, ref _isMandatory, value); }
        }

        /// <summary>
        /// Операция сравнения.
        /// </summary>
        public int Operation
        {
            // Operation and Options are plain ints passed through as given, with no range or flag
            // check here.
            get { return RequestData(Meta.ComparingConditionDefinition.Operation, ref _operation); }
            set { SendData(Meta.ComparingConditionDefinition.Operation, ref _operation, value); }
        }

        /// <summary>
        /// Нестандартные возможности.
        /// </summary>
        public int Options
        {
            get { return RequestData(Meta.ComparingConditionDefinition.Options, ref _options); }
            set { SendData(Meta.ComparingConditionDefinition.Options, ref _options, value); }
        }

        /// <summary>
        /// Метаданные.
        /// </summary>
        public IComparingConditionDefinitionMetadata Metadata
        {
            // Each call builds a new XmlSerializer and a new metadata object. Changes made to the
            // returned object are therefore not sent back, and two reads give two separate
            // instances.
            get
            {
                var stringValue = RequestData(Meta.ComparingConditionDefinition.Metadata, ref _metadata);

                var serializer = new XmlSerializer(typeof(ComparingConditionDefinitionMetadata));
                // StringReader throws ArgumentNullException if RequestData yields null. Text that
                // is not a serialized ComparingConditionDefinitionMetadata makes Deserialize throw
                // InvalidOperationException.
                using (var textReader = new StringReader(stringValue))
                {
                    // The cast is to the concrete class the serializer was built for, which the
                    // property exposes through its interface.
                    return (ComparingConditionDefinitionMetadata)serializer.Deserialize(textReader);
                }
            }
        }

        /// <summary>
        /// Определение связи.
        /// </summary>
        public ILinkDefinition LinkDefinition
        {
            get { return RequestData(Meta.ComparingConditionDefinition.LinkDefinition, ref _linkDefinition); }
        }

        /// <summary>
        /// Исходное определение условия множественности.
        /// </summary>
        public IComparingConditionDefinitionEnd Source
        {
            get { return RequestData(Meta.ComparingConditionDefinition.Source, ref _source); }
        }

        /// <summary>
        /// Конечное условие множественности.
        /// </summary>
        public IComparingConditionDefinitionEnd Destination
        {
            get { return RequestData(Meta.ComparingConditionDefinition.Destination, ref _destination); }
        }

        /// <summary>
        /// Текущий тип.
        /// </summary>
        public PropertyMixedComparisonType CurrentType
        {
            // CurrentType is read-only here. SetValue can fill it, but GetValue has no branch for
            // it.
            get { return RequestData(Meta.ComparingConditionDefinition.CurrentType, ref _currentType); }
        }

        /// <summary>
        /// Удаляет объект.
        /// </summary>
        public void Delete()
        {
            DeleteThis();
        }

        #endregion

        #region Value setter-getter

        /// <summary>
        /// Base indices are tried first, and the first matching branch wins. Each cast throws
        /// InvalidCastException when value has another type. Metadata has no branch here because
        /// its string is stored through SetValueManual.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ComparingConditionDefinition, index))
            {
                _name = (string)value;
                return true;
            }
            else if (Meta.IntfCodeableApiObject.Code.Match(Meta.ComparingConditionDefinition, index))
            {
                _code = (string)value;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.IsMandatory.Match(index))
            {
                _isMandatory = (bool)value;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.Operation.Match(index))
            {
                _operation = (int)value;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.Options.Match(index))
            {
                _options = (int)value;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.LinkDefinition.Match(index))
            {
                _linkDefinition = (ILinkDefinition)value;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.Source.Match(index))
            {
                _source = (IComparingConditionDefinitionEnd)value;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.Destination.Match(index))
            {
                _destination = (IComparingConditionDefinitionEnd)value;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.CurrentType.Match(index))
            {
                _currentType = (PropertyMixedComparisonType)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the properties with setters are covered. The reference properties and CurrentType
        /// fall through to false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ComparingConditionDefinition, index))
            {
                value = _name;
                return true;
            }
            else if (Meta.IntfCodeableApiObject.Code.Match(Meta.ComparingConditionDefinition, index))
            {
                value = _code;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.IsMandatory.Match(index))
            {
                value = _isMandatory;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.Operation.Match(index))
            {
                value = _operation;
                return true;
            }
            else if (Meta.ComparingConditionDefinition.Options.Match(index))
            {
                value = _options;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Separate hook for the metadata index, which holds the XML text later parsed by the
        /// Metadata getter. Like the other hooks, it defers to the base first.
        /// </summary>
        protected override bool SetValueManual(byte index, object value)
        {
            if (base.SetValueManual(index, value))
            {
                return true;
            }
            else if (Meta.ComparingConditionDefinition.Metadata.Match(index))
            {
                _metadata = (string)value;
                return true;
            }

            // False leaves any other index to the caller.
            return false;
        }

        #endregion
    }
}

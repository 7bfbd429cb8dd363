using Polynom.Values;
using Welletec.Polynom.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment {
    public static partial class PropertiesModelDeployer {
        #region Свойства состояния жизненного цикла документа
        /// <summary>
        /// Identifiers for the lifecycle-state properties are kept as strings, not Guid values, so
        /// callers parse them where needed; a malformed string would fail only then.
        /// </summary>
        public const string GuidYesTransferMSourceExternalVariables = "1BFD9032-8F09-4DB5-BC6E-A433D553F2D8";
        public const string GuidYesTransferMSourceContent = "77009402-6926-4725-AE5A-4EB160DC3321";                      
        public const string Guid3DPresentationType = "7ACD3ED7-4EED-4ED2-88BB-5046C8F1D109";
        #endregion

        #region Свойства по умолчанию
        /// <summary>
        /// Персональные свойства
        /// </summary>
        /// <remarks>
        /// Свойства, которые может добавить пользователь. используются в строках концепта в константе UndefinedRowsConceptKeyName.
        /// </remarks>
        private static System.Guid PersonalPropertiesId = System.Guid.Parse("1025EF60-203F-4CA9-99DD-9F5B1FA4A0C8");

        /// <summary>
        /// Свойства совместимости
        /// </summary>
        /// <remarks>
        /// Свойства для отображения устаревших или отсутствующих в другой версии свойств.
        /// Добавляются в строки концепта в константе CompabilityRowsConceptKeyName.
        /// Сейчас свойства для конвертации создают документы поддерживаемые веб-клиентом.
        /// </remarks>
        private static System.Guid CompabilityPropertiesId = System.Guid.Parse("02450BBB-AABB-446D-88BF-EFF52E6E866C");

        /// <summary>
        /// Свойства для описания элемента состава изделия
        /// </summary>
        private static System.Guid ProductDescriptionPropertiesId = System.Guid.Parse("483A69E9-FE1C-4854-9147-76BAFC71B951");
        #endregion

        /// <summary>
        /// Creates the shared containers once per process, before any static member is first used,
        /// so Concepts, Definitions and Catalogs are never null and every caller sees the same
        /// instances.
        /// </summary>
        static PropertiesModelDeployer() {
            Concepts = new ConceptContainer();
            Definitions = new DefinitionContainer();
            Catalogs = new CatalogContainer();
        }

        #region Наборы свойств
        /// <summary>
        /// Shared, process-wide container of concepts; the reference cannot be replaced, but its
        /// content is shared by all callers.
        /// </summary>
        public static ConceptContainer Concepts { get; }

        public static DefinitionContainer Definitions { get; }

        public static CatalogContainer Catalogs { get; }

        /// <summary>
        /// Общие свойства документа
        /// </summary>
        public static System.Guid CommonPropertiesId {
            // Parses the string on every read; the value is always the same, so callers get equal
            // Guid values on each call.
            get {
                return System.Guid.Parse("445FA110-9541-4600-B682-DB5CAEE035C7");
            }
        }
        
        /// <summary>
        /// Дополнительные свойства документа
        /// </summary>
        public static System.Guid DocumentPropertiesId {
            get {
                return System.Guid.Parse("53FCD4FA-0BE5-44CB-AD79-D9D10684472D");
            }
        }

        /// <summary>
        /// Свойства библиотечного компонента
        /// </summary>
        public static System.Guid PartLibPropertiesId {
            get {
                return System.Guid.Parse("080E2BCD-1594-459A-A2EC-C64B718F4E9C");
            }
        }

        /// <summary>
        /// Свойства библиотечного компонента. Общие свойства
        /// </summary>
        private static System.Guid PartLibCommonPropertiesId {
            get {
                return System.Guid.Parse("EF0E44B8-C2EE-4956-B754-9B008F13290F");
            }
        }

        /// <summary>
        /// Свойства библиотечного компонента. Спецификация
        /// </summary>
        private static System.Guid PartLibSpecificationPropertiesId {
            get {
                return System.Guid.Parse("26F1DAAA-2C18-4BAF-8D1A-2366E585E4E0");
            }
        }

        /// <summary>
        /// Свойства библиотечного компонента. Свойства массы
        /// </summary>
        private static System.Guid PartLibMassPropertiesId {
            get {
                return System.Guid.Parse("45F7B677-9CD3-46D5-9017-8920AF6BB4D7");
            }
        }
        /// <summary>
        /// Свойства библиотечного компонента. Свойства элемента состава
        /// </summary>
        public static System.Guid PartLibElementPropertiesId {
            // Public, unlike the other part-library group identifiers, so code outside this class
            // can refer to the element-properties group.
            get {
                return System.Guid.Parse("CEB0AA84-DDF7-4F4E-B6DA-8D3FD742B791");
            }
        }

        /// <summary>
        /// Свойства фабрики динамических переменных
        /// </summary>
        public static System.Guid DynamicValueElementFactoryTableRowId {
            // Identifies a table row rather than a property group, yet is exposed alongside the
            // group identifiers.
            get {
                return System.Guid.Parse("4FB982D8-2001-4DD6-B48D-6923D0272DB1");
            }
        }

        /// <summary>
        /// Свойства библиотечного компонента. Для САПР
        /// </summary>
        private static System.Guid PartLibCadPropertiesId {
            get {
                return System.Guid.Parse("61CB6869-8B74-47CA-A065-4722FBD1C28E");
            }
        }

        /// <summary>
        /// Свойства библиотечного компонента. Точка просмотра
        /// </summary>
        private static System.Guid PartLibViewpointPropertiesId {
            get {
                return System.Guid.Parse("AB6AE6EC-B566-46A5-9779-8960346A313D");
            }
        }

        /// <summary>
        /// Свойства библиотечного компонента. Расположение соединительных областей
        /// </summary>
        private static System.Guid PartLibHotSpotsPropertiesId {
            get {
                return System.Guid.Parse("320557B3-6B3F-4CC1-8378-D514F7CFABED");
            }
        }

        /// <summary>
        /// Свойства производителя
        /// </summary>
        private static System.Guid ManufacturerPropertiesId {
            get {
                return System.Guid.Parse("53E5BDC9-ADDE-40B2-96E5-39A317C47088");
            }
        }

        /// <summary>
        /// Идентификатор групп свойств, описывающих связь с внешними системами.
        /// </summary>
        private static System.Guid IntegrationPropertiesId {
            get {
                // Groups that describe a link to external systems; ExternalObjectPropertiesId
                // below covers a reference to one external object.
                return System.Guid.Parse("BCDBA602-BA94-4EAE-AE13-7D7D921F203A");
            }
        }
        /// <summary>
        /// Идентификатор групп свойств, описывающих ссылку на внешний объект.
        /// </summary>
        private static System.Guid ExternalObjectPropertiesId {
            get {
                return System.Guid.Parse("C3D40772-3AFF-450C-90B5-CC25E289FB12");
            }
        }
        /// <summary>
        /// Свойства атрибутов формирования имен
        /// </summary>
        private static System.Guid LoodsmanPropertiesId {
            get {
                return System.Guid.Parse("7DCB1742-2097-4919-9C68-6BAE88E97508");
            }
        }

        /// <summary>
        /// Идентификатор группы ссылок в классическом приложении
        /// </summary>
        private static System.Guid CommonLinkGroupId {
            // Identifier of the link group used by the desktop application.
            get {
                return System.Guid.Parse("5643A4E9-96CD-45DF-8D59-C9F75928805C");
            }
        }
        #endregion

        /// <summary>
        /// Sets the default choice of an enumerated property by wrapping the item's value in an
        /// EnumItem and assigning it through a proxy bound to the common model registry.
        /// </summary>
        private static void SetDefaultEnumItem(this IContractPropertySource cps, IEnumPropertyDefinitionItem item, IPropertiesModelRegistry registry) {
            // Casts the item to ISimpleRowPropertyDefinitionItem to read its Value, so the item
            // must implement that interface as well, or an InvalidCastException is thrown.
            EnumPropertyValueProxy epv = new EnumPropertyValueProxy(new EnumItem(((ISimpleRowPropertyDefinitionItem)item).Value), registry.CommonModelRegistry);
            ((ISinglePropertyValueOwner)cps).AssignPropertyValue(epv);
        }
    }
}

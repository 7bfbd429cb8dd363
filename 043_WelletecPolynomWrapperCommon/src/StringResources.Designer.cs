namespace Welletec.Polynom.Wrapper.Common {
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.Wrapper.Common.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Группа, являющаяся базовой, не может быть подчиненной группе.
        /// </summary>
        public static string BaseGroupCannotBeAssignedParentGroup {
            get {
                return ResourceManager.GetString("BaseGroupCannotBeAssignedParentGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Каталогизация: .
        /// </summary>
        public static string CatalogizationExceptionPrefix {
            get {
                return ResourceManager.GetString("CatalogizationExceptionPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Код не может быть пустым.
        /// </summary>
        public static string CodeableApiObjCodeValueCannotBeEmpty {
            get {
                return ResourceManager.GetString("CodeableApiObjCodeValueCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не допускается для кода указания разделителя вида {0} в наименовании..
        /// </summary>
        public static string CodeableApiObjIsNotAllowedDelimiterCodeInText {
            get {
                return ResourceManager.GetString("CodeableApiObjIsNotAllowedDelimiterCodeInText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не допускается использовать в наименовании префиксы предусмотренные в каталогизации: {0}..
        /// </summary>
        public static string CodeableApiObjIsNotAllowedPredefinedPrefixesCodeInText {
            get {
                return ResourceManager.GetString("CodeableApiObjIsNotAllowedPredefinedPrefixesCodeInText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не допускается использовать точку в начале и конце значения кода..
        /// </summary>
        public static string CodeableApiObjIsNotAllowedUseDotAtBeginOrEndOfCodeValue {
            get {
                return ResourceManager.GetString("CodeableApiObjIsNotAllowedUseDotAtBeginOrEndOfCodeValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не допускается несколько раз использовать точки подряд..
        /// </summary>
        public static string CodeableApiObjIsNotAllowedUseDotSeveralTimesRow {
            get {
                return ResourceManager.GetString("CodeableApiObjIsNotAllowedUseDotSeveralTimesRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение кода нарушает установленные требования для кода: {0}.
        /// </summary>
        public static string CodeableApiObjRequirementForCodeValueIsViolated {
            get {
                return ResourceManager.GetString("CodeableApiObjRequirementForCodeValueIsViolated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Incorrect numerator value '{0}'. Must be a sequence of 1-10 letters, numerals, or special characters: _(underscore) +(plus) -(minus, hyphen) .(period) &lt; &gt;(angle brackets) `(single quotation mark).
        /// </summary>
        public static string IncorrectNumeratorFormat {
            get {
                return ResourceManager.GetString("IncorrectNumeratorFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Incorrect numerator template '{0}'. Must be a sequence of 1-24 letters, numerals, or special characters: _(underscore) +(plus) -(minus, hyphen) (space) .(period) &lt; &gt;(angle brackets) &apos;(single apostrophe) /(slash) \(backslash) %(percent sign).
        /// </summary>
        public static string IncorrectNumeratorTemplateFormat {
            get {
                return ResourceManager.GetString("IncorrectNumeratorTemplateFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Двоичные данные.
        /// </summary>
        public static string MetaInformationBinary {
            get {
                return ResourceManager.GetString("MetaInformationBinary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Логическое.
        /// </summary>
        public static string MetaInformationBoolean {
            get {
                return ResourceManager.GetString("MetaInformationBoolean", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет.
        /// </summary>
        public static string MetaInformationColor {
            get {
                return ResourceManager.GetString("MetaInformationColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дата и время.
        /// </summary>
        public static string MetaInformationDataTime {
            get {
                return ResourceManager.GetString("MetaInformationDataTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вещественное.
        /// </summary>
        public static string MetaInformationDouble {
            get {
                return ResourceManager.GetString("MetaInformationDouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перечисление.
        /// </summary>
        public static string MetaInformationEnumerable {
            get {
                return ResourceManager.GetString("MetaInformationEnumerable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перечисление. Тип перечисления вещественное с описанием.
        /// </summary>
        public static string MetaInformationEnumerableDoubleWithDescription {
            get {
                return ResourceManager.GetString("MetaInformationEnumerableDoubleWithDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перечисление. Тип перечисления целочисленное с описанием.
        /// </summary>
        public static string MetaInformationEnumerableIntWithDescription {
            get {
                return ResourceManager.GetString("MetaInformationEnumerableIntWithDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перечисление. Тип перечисления строковый с описанием.
        /// </summary>
        public static string MetaInformationEnumerableStringWithDescription {
            get {
                return ResourceManager.GetString("MetaInformationEnumerableStringWithDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перечисление с описанием.
        /// </summary>
        public static string MetaInformationEnumerableWithDescription {
            get {
                return ResourceManager.GetString("MetaInformationEnumerableWithDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Более подробно см. в InnerException..
        /// </summary>
        public static string MetaInformationExceptionsForMoreDetailsSee {
            get {
                return ResourceManager.GetString("MetaInformationExceptionsForMoreDetailsSee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверное значение свойства «Тип инициализации «{{{0}}}»: {1}.
        /// </summary>
        public static string MetaInformationExceptionsInvalidInitializationTypePropertyValue {
            get {
                return ResourceManager.GetString("MetaInformationExceptionsInvalidInitializationTypePropertyValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GUID.
        /// </summary>
        public static string MetaInformationGuid {
            get {
                return ResourceManager.GetString("MetaInformationGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Растровая картинка.
        /// </summary>
        public static string MetaInformationImage {
            get {
                return ResourceManager.GetString("MetaInformationImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целочисленное.
        /// </summary>
        public static string MetaInformationInteger {
            get {
                return ResourceManager.GetString("MetaInformationInteger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Трёхмерная сцена.
        /// </summary>
        public static string MetaInformationOptical {
            get {
                return ResourceManager.GetString("MetaInformationOptical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Любое значение.
        /// </summary>
        public static string MetaInformationPropertyDefinitionAnyValue {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionAnyValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Учитывать регистр.
        /// </summary>
        public static string MetaInformationPropertyDefinitionCaseSensitive {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionCaseSensitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строковое значение содержит.
        /// </summary>
        public static string MetaInformationPropertyDefinitionContains {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionContains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целочисленное значение содержит.
        /// </summary>
        public static string MetaInformationPropertyDefinitionContainsDouble {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionContainsDouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строковое значение заканчивается.
        /// </summary>
        public static string MetaInformationPropertyDefinitionEndsWith {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionEndsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Равно.
        /// </summary>
        public static string MetaInformationPropertyDefinitionEqual {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Точно равно.
        /// </summary>
        public static string MetaInformationPropertyDefinitionExactEqual {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionExactEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Больше.
        /// </summary>
        public static string MetaInformationPropertyDefinitionGreater {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionGreater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Больше или равно.
        /// </summary>
        public static string MetaInformationPropertyDefinitionGreaterOrEqual {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionGreaterOrEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Alpha.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreAlpha {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreAlpha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Ambient.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreAmbient {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreAmbient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Blue.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreBlue {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreBlue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Days.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreDays {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Diffuse.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreDiffuse {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreDiffuse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Emission.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreEmission {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreEmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Green.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreGreen {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreGreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Months.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreMonths {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreMonths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Red.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreRed {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreRed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Shininess.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreShininess {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreShininess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Specular.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreSpecular {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreSpecular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Transparency.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreTransparency {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreTransparency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорировать Years.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIgnoreYears {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIgnoreYears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Содержит.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIsContained {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIsContained", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Из целочисленного значения.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIsContainedDouble {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIsContainedDouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не содержит.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIsNotContained {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIsNotContained", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Из целочисленного значения.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIsNotContainedDouble {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIsNotContainedDouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На основе ISO 13399.
        /// </summary>
        public static string MetaInformationPropertyDefinitionIso13399 {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionIso13399", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меньше.
        /// </summary>
        public static string MetaInformationPropertyDefinitionLess {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionLess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меньше или равно.
        /// </summary>
        public static string MetaInformationPropertyDefinitionLessOrEqual {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionLessOrEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимально совпадает.
        /// </summary>
        public static string MetaInformationPropertyDefinitionMatch {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ближайшее значение.
        /// </summary>
        public static string MetaInformationPropertyDefinitionNearest {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionNearest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строковое значение не содержит.
        /// </summary>
        public static string MetaInformationPropertyDefinitionNotContains {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionNotContains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целочисленное значение не содержит.
        /// </summary>
        public static string MetaInformationPropertyDefinitionNotContainsDouble {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionNotContainsDouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не равно.
        /// </summary>
        public static string MetaInformationPropertyDefinitionNotEqual {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionNotEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не равно.
        /// </summary>
        public static string MetaInformationPropertyDefinitionNotEqualWith {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionNotEqualWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нулевое значение.
        /// </summary>
        public static string MetaInformationPropertyDefinitionNullValue {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionNullValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Возможно частичное соответствие.
        /// </summary>
        public static string MetaInformationPropertyDefinitionPartialEntry {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionPartialEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строковое значение начинается.
        /// </summary>
        public static string MetaInformationPropertyDefinitionStartsWith {
            get {
                return ResourceManager.GetString("MetaInformationPropertyDefinitionStartsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверное значение свойства «Тип инициализации «{{{0}}}» объекта типа MetaInformationPropertyValue на момент первого обращения.
        /// </summary>
        public static string MetaInformationPropertyValueProxyException {
            get {
                return ResourceManager.GetString("MetaInformationPropertyValueProxyException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Rich text.
        /// </summary>
        public static string MetaInformationRtf {
            get {
                return ResourceManager.GetString("MetaInformationRtf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значения свойства {{{0}}} следует задавать через метод «SetPropertyValue(idx, PropertyValueId)».
        /// </summary>
        public static string MetaInformationSetPropertyMetadata {
            get {
                return ResourceManager.GetString("MetaInformationSetPropertyMetadata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строковое.
        /// </summary>
        public static string MetaInformationString {
            get {
                return ResourceManager.GetString("MetaInformationString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таблица.
        /// </summary>
        public static string MetaInformationTable {
            get {
                return ResourceManager.GetString("MetaInformationTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0}. {1}.
        /// </summary>
        public static string NameOfCopiedEntityTemplate {
            get {
                return ResourceManager.GetString("NameOfCopiedEntityTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Информация недоступна.
        /// </summary>
        public static string NoInformationAvailable {
            get {
                return ResourceManager.GetString("NoInformationAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Типы свойства «{{{0}}}» и значения «{{{1}}}» не совпадают.
        /// </summary>
        public static string PropertyValueProxyPropertyDefinitionTypesAndPropertyValuesDoNotMatch {
            get {
                return ResourceManager.GetString("PropertyValueProxyPropertyDefinitionTypesAndPropertyValuesDoNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в обертке.
        /// </summary>
        public static string WrapperException {
            get {
                return ResourceManager.GetString("WrapperException", resourceCulture);
            }
        }
    }
}

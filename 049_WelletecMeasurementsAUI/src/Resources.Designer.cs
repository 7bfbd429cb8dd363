namespace Welletec.Measurements.AUI {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    public static class Resources {
        
        private static global::System.Resources.ResourceManager _ResourceManager;
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set;}
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(_ResourceManager, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(Resources));
                    _ResourceManager = temp;
                }
                return _ResourceManager;
            }
        }
        
        private static string GetString(string resourceKey, string defaultValue = null) {
            return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
        }

        public static string LibraryMeasurementsUnitsTitle {
            get {
                return GetString("LibraryMeasurementsUnitsTitle", string.Empty);
            }
        }

        public static string BasicUnit {
            get {
                return GetString("BasicUnit", string.Empty);
            }
        }
        
        public static string BasicUnitShortTemplate {
            get {
                return GetString("BasicUnitShortTemplate", string.Empty);
            }
        }
        
        public static string CopyConvertedValue {
            get {
                return GetString("CopyConvertedValue", string.Empty);
            }
        }
        
        public static string CountOfMeasurementUnits {
            get {
                return GetString("CountOfMeasurementUnits", string.Empty);
            }
        }
        
        public static string Factor_Atto {
            get {
                return GetString("Factor_Atto", string.Empty);
            }
        }
        
        public static string Factor_Centi {
            get {
                return GetString("Factor_Centi", string.Empty);
            }
        }
        
        public static string Factor_Deca {
            get {
                return GetString("Factor_Deca", string.Empty);
            }
        }
        
        public static string Factor_Deci {
            get {
                return GetString("Factor_Deci", string.Empty);
            }
        }
        
        public static string Factor_Exa {
            get {
                return GetString("Factor_Exa", string.Empty);
            }
        }
        
        public static string Factor_Femto {
            get {
                return GetString("Factor_Femto", string.Empty);
            }
        }
        
        public static string Factor_Gecto {
            get {
                return GetString("Factor_Gecto", string.Empty);
            }
        }
        
        public static string Factor_Giga {
            get {
                return GetString("Factor_Giga", string.Empty);
            }
        }
        
        public static string Factor_Kilo {
            get {
                return GetString("Factor_Kilo", string.Empty);
            }
        }
        
        public static string Factor_Mega {
            get {
                return GetString("Factor_Mega", string.Empty);
            }
        }
        
        public static string Factor_Micro {
            get {
                return GetString("Factor_Micro", string.Empty);
            }
        }
        
        public static string Factor_Milli {
            get {
                return GetString("Factor_Milli", string.Empty);
            }
        }
        
        public static string Factor_Nano {
            get {
                return GetString("Factor_Nano", string.Empty);
            }
        }
        
        public static string Factor_Peta {
            get {
                return GetString("Factor_Peta", string.Empty);
            }
        }
        
        public static string Factor_Pico {
            get {
                return GetString("Factor_Pico", string.Empty);
            }
        }
        
        public static string Factor_Tera {
            get {
                return GetString("Factor_Tera", string.Empty);
            }
        }
        
        public static string NatureBasicUnit {
            get {
                return GetString("NatureBasicUnit", string.Empty);
            }
        }
        
        public static string NatureShortTemplate {
            get {
                return GetString("NatureShortTemplate", string.Empty);
            }
        }
        
        public static string UnitShortTemplateFactor {
            get {
                return GetString("UnitShortTemplateFactor", string.Empty);
            }
        }
        
        public static string UnitShortTemplateFormulas {
            get {
                return GetString("UnitShortTemplateFormulas", string.Empty);
            }
        }
        
        public static string ValueForConvert {
            get {
                return GetString("ValueForConvert", string.Empty);
            }
        }
        
        public static string InternationalLetterDesignation {
            get {
                return GetString("InternationalLetterDesignation", string.Empty);
            }
        }
        
        public static string NationalLetterDesignation {
            get {
                return GetString("NationalLetterDesignation", string.Empty);
            }
        }
        
        public static string OKEICode {
            get {
                return GetString("OKEICode", string.Empty);
            }
        }
        
        public static string OKEIInternationalDesignation {
            get {
                return GetString("OKEIInternationalDesignation", string.Empty);
            }
        }
        
        public static string CopyConvertedValueDescription {
            get {
                return GetString("CopyConvertedValueDescription", string.Empty);
            }
        }
        
        public static string EnableDisableFilterDescription {
            get {
                return GetString("EnableDisableFilterDescription", string.Empty);
            }
        }
        
        public static string DesignationNotSpecified {
            get {
                return GetString("DesignationNotSpecified", string.Empty);
            }
        }
        
        public static string NatureWithSomeNameAlreadyExist {
            get {
                return GetString("NatureWithSomeNameAlreadyExist", string.Empty);
            }
        }
        
        public static string UnitWithSomeDesignationAlreadyExist {
            get {
                return GetString("UnitWithSomeDesignationAlreadyExist", string.Empty);
            }
        }
        
        public static string UnitWithSomeNameAlreadyExist {
            get {
                return GetString("UnitWithSomeNameAlreadyExist", string.Empty);
            }
        }
    }
}

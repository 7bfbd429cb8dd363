namespace Welletec.Polynom.Wrapper.Tickets {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.Wrapper.Tickets.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Согласование документа.
        /// </summary>
        internal static string BusinessProcessDefinitionAgreement {
            get {
                return ResourceManager.GetString("BusinessProcessDefinitionAgreement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Завершение документа.
        /// </summary>
        internal static string BusinessProcessDefinitionCompletion {
            get {
                return ResourceManager.GetString("BusinessProcessDefinitionCompletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разработка документа.
        /// </summary>
        internal static string BusinessProcessDefinitionDevelopment {
            get {
                return ResourceManager.GetString("BusinessProcessDefinitionDevelopment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исполнение документа .
        /// </summary>
        internal static string BusinessProcessDefinitionPerfomance {
            get {
                return ResourceManager.GetString("BusinessProcessDefinitionPerfomance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Бизнес-процесс в документе не задан.
        /// </summary>
        internal static string BusinessProcessNotSpecified {
            get {
                return ResourceManager.GetString("BusinessProcessNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно изменить контекст, который не переопределен относительно контекста по умолчанию.
        /// </summary>
        internal static string CannotChangeNotOverridenContextException {
            get {
                return ResourceManager.GetString("CannotChangeNotOverridenContextException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет пути до узла в бизнес-процессе с идентификатором {0}. Никаких сценариев согласования выполняться не будет. 
        ///Обратитесь к администратору системы..
        /// </summary>
        internal static string CannotFindPathToBusinessProcessNodeException {
            get {
                return ResourceManager.GetString("CannotFindPathToBusinessProcessNodeException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден допустимый сценарий для определения этапа согласования. Бизнес-процесс невозможно продолжить.
        ///
        ///Обратитесь к администратору системы..
        /// </summary>
        internal static string CannotFindPositiveScenarioToBusinessProcessException {
            get {
                return ResourceManager.GetString("CannotFindPositiveScenarioToBusinessProcessException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя удалить переопределение корневого элемента.
        /// </summary>
        internal static string CannotRemoveOverridingForRootItemException {
            get {
                return ResourceManager.GetString("CannotRemoveOverridingForRootItemException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ТИТУЛЬНЫЙ ЛИСТ  
        ///Замечания по отчету о научно-исследовательской работе.
        /// </summary>
        internal static string TicketMessageCommentHeaderFoundation {
            get {
                return ResourceManager.GetString("TicketMessageCommentHeaderFoundation", resourceCulture);
            }
        }
    }
}

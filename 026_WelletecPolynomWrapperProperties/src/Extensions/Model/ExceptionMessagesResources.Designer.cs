namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ExceptionMessagesResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExceptionMessagesResources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.Wrapper.Properties.Extensions.Model.ExceptionMessagesResources", typeof(ExceptionMessagesResources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Невозможно создать экземпляр ссылки, поскольку
        ///элемент уже является источником для другого. .
        /// </summary>
        internal static string CannotCreateLinkInstanseIfElementAlreadyLinkedToOtherElement {
            get {
                return ResourceManager.GetString("CannotCreateLinkInstanseIfElementAlreadyLinkedToOtherElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot create &lt;CatalogItem&gt; in &lt;DataGroup&gt; where source element in &lt;$4PolynomId&gt; ($4ItemType with ShowCodeSign=&quot;False&quot;).
        /// </summary>
        internal static string CannotCreateMultiCatalogItemInGroupOfSourceElement {
            get {
                return ResourceManager.GetString("CannotCreateMultiCatalogItemInGroupOfSourceElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot create &lt;CatalogItem&gt; when it is already existing.
        /// </summary>
        internal static string CannotCreateMultiCatalogItemWhenItIsAlreadyExisting {
            get {
                return ResourceManager.GetString("CannotCreateMultiCatalogItemWhenItIsAlreadyExisting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно удалить файл записи другого объекта. .
        /// </summary>
        internal static string CannotDeleteFileFromOtherOwner {
            get {
                return ResourceManager.GetString("CannotDeleteFileFromOtherOwner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot move &lt;$2PolynomId&gt; to document group.
        /// </summary>
        internal static string CannotMoveDocumentToDocumentGroup {
            get {
                return ResourceManager.GetString("CannotMoveDocumentToDocumentGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно переместить элемент в выбранную группу. .
        /// </summary>
        internal static string CannotMoveElementToGroup {
            get {
                return ResourceManager.GetString("CannotMoveElementToGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot move &lt;$2ItemType&gt; to DataGroup where &lt;$6PolynomId&gt; has multi catalog item to this element..
        /// </summary>
        internal static string CannotMoveElementToGroupWithMultiCatalogedItemToThisElement {
            get {
                return ResourceManager.GetString("CannotMoveElementToGroupWithMultiCatalogedItemToThisElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно реализовать назначенный темплейт, несоответствие кода конструктора шаблону.
        ///1[Объект параметра конструктора;Объект не соответствует шаблону. В параметрах компонента указан неверный тип параметра конструктора.]
        ///2[Имя свойства или тип объекта параметра конструктора;Несоответствие типа параметра конструктора или неверно задано имя свойства в InstanceName].
        /// </summary>
        internal static string ComponentConstructorCodeNotMatchTemplate {
            get {
                return ResourceManager.GetString("ComponentConstructorCodeNotMatchTemplate", resourceCulture);
            }
        }
    }
}

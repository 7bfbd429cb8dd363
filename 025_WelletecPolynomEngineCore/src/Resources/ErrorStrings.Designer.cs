namespace Welletec.Polynom.Engine.Core.Resources {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ErrorStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorStrings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.Engine.Core.Resources.ErrorStrings", typeof(ErrorStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        ///   Ищет локализованную строку, похожую на Доступ на чтение к объекту с id={0} отклонен!.
        /// </summary>
        public static string AccessReadDenied {
            get {
                return ResourceManager.GetString("AccessReadDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доступ на запись к объекту с id={0} отклонен!.
        /// </summary>
        public static string AccessWriteDenied {
            get {
                return ResourceManager.GetString("AccessWriteDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Попытка добавления в коллекцию дубля объекта {0}.
        /// </summary>
        public static string AddingDuplicateObject {
            get {
                return ResourceManager.GetString("AddingDuplicateObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка применения изменения данных..
        /// </summary>
        public static string ApplyChangeData {
            get {
                return ResourceManager.GetString("ApplyChangeData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значением двоичного атрибута может быть только массив типа Byte или Guid {0}.
        /// </summary>
        public static string BlobAttributeAssignmentValue {
            get {
                return ResourceManager.GetString("BlobAttributeAssignmentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значением логического атрибута может быть только объект типа Boolean {0}.
        /// </summary>
        public static string BooleanAttributeAssignmentValue {
            get {
                return ResourceManager.GetString("BooleanAttributeAssignmentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно отсоединить хранилище {0}, у которого есть активные сессии.
        /// </summary>
        public static string CanNotDropStorageActiveSession {
            get {
                return ResourceManager.GetString("CanNotDropStorageActiveSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошел конфликт при фиксации транзакции..
        /// </summary>
        public static string ChangeConflict {
            get {
                return ResourceManager.GetString("ChangeConflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объект id={0} защищен от записи!.
        /// </summary>
        public static string ChangePermanentObject {
            get {
                return ResourceManager.GetString("ChangePermanentObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пакет изменений данных id={0} содержит неразрешимые конфликты сохраненения изменений.
        /// </summary>
        public static string CheckConflictDataChange {
            get {
                return ResourceManager.GetString("CheckConflictDataChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для класса {0} запрещаются (либо разрешаются) наследования.
        /// </summary>
        public static string ClassInheritance {
            get {
                return ResourceManager.GetString("ClassInheritance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Член {0} не найден в классе {1}.
        /// </summary>
        public static string ClassMemberNotFound {
            get {
                return ResourceManager.GetString("ClassMemberNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Класс {0} не найден!.
        /// </summary>
        public static string ClassNotFound {
            get {
                return ResourceManager.GetString("ClassNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип метакласса {0} не найден. Возможно не создан конструктор с требуемым типом..
        /// </summary>
        public static string ConstructorTypeNotFound {
            get {
                return ResourceManager.GetString("ConstructorTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно создать объект ассоциации типа {0} между объектами {1} и {2}.
        /// </summary>
        public static string CreateAssociationObject {
            get {
                return ResourceManager.GetString("CreateAssociationObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно создать объект класса {0} в хранилище {1}.
        /// </summary>
        public static string CreatePersistentObject {
            get {
                return ResourceManager.GetString("CreatePersistentObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значением атрибута типа Дата+Время может быть только объект типа DateTime {0}.
        /// </summary>
        public static string DateTimeAttributeAssignmentValue {
            get {
                return ResourceManager.GetString("DateTimeAttributeAssignmentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значением атрибута типа Вещественное может быть только объект типа Единственный {0}.
        /// </summary>
        public static string DoubleAttributeAssignmentValue {
            get {
                return ResourceManager.GetString("DoubleAttributeAssignmentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сборка {0} не найдена..
        /// </summary>
        public static string FileAssemblyNotFound {
            get {
                return ResourceManager.GetString("FileAssemblyNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значением атрибута типа Изображение может быть только массив типа Byte {0}.
        /// </summary>
        public static string ImageAttributeAssignmentValue {
            get {
                return ResourceManager.GetString("ImageAttributeAssignmentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значением целочисленного атрибута может быть только объект типа Integer {0}.
        /// </summary>
        public static string IntAttributeAssignmentValue {
            get {
                return ResourceManager.GetString("IntAttributeAssignmentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимый invalidChangeStorageType {0}.
        /// </summary>
        public static string InvalidChangeStorageType {
            get {
                return ResourceManager.GetString("InvalidChangeStorageType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нарушение консистентности объектного пространства..
        /// </summary>
        public static string InvalidObjectSpaceState {
            get {
                return ResourceManager.GetString("InvalidObjectSpaceState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объект id={0} находится в недопустимом состоянии {1}.
        /// </summary>
        public static string InvalidObjectState {
            get {
                return ResourceManager.GetString("InvalidObjectState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно загрузить сборку {0}.dll..
        /// </summary>
        public static string LoadCoreAssembly {
            get {
                return ResourceManager.GetString("LoadCoreAssembly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина строки не должна превышать {0}!.
        /// </summary>
        public static string MaximumNumberOfCharacters {
            get {
                return ResourceManager.GetString("MaximumNumberOfCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден класс модели по соответствию: {0} =&gt; {1}.
        /// </summary>
        public static string ModelClassNotFound {
            get {
                return ResourceManager.GetString("ModelClassNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Видимость элемента не определена. Выбран конструктор по умолчанию, id={0} (Зацикленная агрегация!).
        /// </summary>
        public static string MultiplicityKindNotDefine {
            get {
                return ResourceManager.GetString("MultiplicityKindNotDefine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно найти класс по имени {0}!.
        /// </summary>
        public static string NotFoundClassByName {
            get {
                return ResourceManager.GetString("NotFoundClassByName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Класс, связанный с типом {0}, не найден.
        /// </summary>
        public static string NotFoundClassForType {
            get {
                return ResourceManager.GetString("NotFoundClassForType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данный объект уже находится в ассоциации типа {0} между объектами {1} и {2}.
        /// </summary>
        public static string ObjectAlreadyAssociated {
            get {
                return ResourceManager.GetString("ObjectAlreadyAssociated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объект c id={0} создан в другом объектном пространстве.
        /// </summary>
        public static string ObjectRefersToAnotherObjectSpace {
            get {
                return ResourceManager.GetString("ObjectRefersToAnotherObjectSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при уничтожении объекта id={0} типа {1}. Для объекта coll {2} не синхронизирована связь many-to-many.
        /// </summary>
        public static string OutOfSyncManyToMany {
            get {
                return ResourceManager.GetString("OutOfSyncManyToMany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на свойство не указано в классе {0}.
        /// </summary>
        public static string PropertyNotFound {
            get {
                return ResourceManager.GetString("PropertyNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значением атрибута типа Ссылка может быть только объект типа CoreObject {0}.
        /// </summary>
        public static string RefereceAttributeAssignmentValue {
            get {
                return ResourceManager.GetString("RefereceAttributeAssignmentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значением атрибута типа Множество ссылок может быть только коллекция CoreObject {0}.
        /// </summary>
        public static string ReferenceCollectionAttributeValue {
            get {
                return ResourceManager.GetString("ReferenceCollectionAttributeValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значением атрибута типа Строка может быть только объект типа String {0}.
        /// </summary>
        public static string StringAttributeAssignmentValue {
            get {
                return ResourceManager.GetString("StringAttributeAssignmentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидался объект типа ICoreObject {0}.
        /// </summary>
        public static string TypeValueNotCoreObject {
            get {
                return ResourceManager.GetString("TypeValueNotCoreObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр {0} не может быть пустым!.
        /// </summary>
        public static string ValueCanNotBeEmpty {
            get {
                return ResourceManager.GetString("ValueCanNotBeEmpty", resourceCulture);
            }
        }
    }
}

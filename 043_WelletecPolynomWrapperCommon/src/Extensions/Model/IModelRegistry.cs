using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Реестр объектов модели данных.
    /// </summary>
    public interface IModelRegistry
    {
        /// <summary>
        /// Фабрика объектов модели данных.
        /// </summary>
        IModelObjectsFactory ModelObjectsFactory { get; }

        /// <summary>
        /// Получить объект.
        /// </summary>
        IModelObject GetObject(short typeId, int objectId);


        /// <summary>
        /// Получить объект.
        /// </summary>
        IModelObject GetObject(CoreObjectIdentifier identifier);

        /// <summary>
        /// Получить перечень объектов.
        /// </summary>
        IEnumerable<IModelObject> GetObjectCollection(IRunTimeClass @class, DataObjectLoadType loadType);
        
        /// <summary>
        /// Получить объекты по идентификаторам.
        /// </summary>
        /// <param name="loadType">Загружаются все поля, кроме бинарных.</param>
        IList<IModelObject> GetObjects(IEnumerable<CoreObjectIdentifier> itemsIdentifiers, DataObjectLoadType loadType = DataObjectLoadType.Full);

        /// <summary>
        /// Получить все объекты многие по роли с заполнением коллекции объектов-источников.
        /// </summary>
        Dictionary<IModelObject, IEnumerable<IModelObject>> FetchManyEndRoleObjects(IEnumerable<IModelObject> sourceObjects, IRunTimeRole role, DataObjectLoadType loadType = DataObjectLoadType.Basic);

        /// <summary>
        /// Получить объекты по роли.
        /// </summary>
        IList<IModelObject> GetObjects(IModelObject modelObject, IRunTimeRole role, DataObjectLoadType loadType = DataObjectLoadType.Full);
      
        /// <summary>
        /// Создать запрос.
        /// </summary>
        ISearchQuery CreateSearchQuery(IRunTimeClass @class);

        /// <summary>
        /// Освободить объекты.
        /// </summary>
        void FreeObjects();

        /// <summary>Получить атрибуты объектов.</summary>
        void FetchAttributes(IEnumerable<ICoreObject> objects, IReadOnlyCollection<IRunTimeAttribute> attributes);

        /// <summary>
        /// Получить объекты по роли как один объект без их заполнения. Возвращает соответствие.
        /// </summary>
        /// <param name="sourceObjects">Объекты - источники.</param>
        /// <param name="role">Роль, которая связывает объекты - источники с объектами - назначениями.</param>
        /// <param name="loadType">Режим загрузки.</param>
        Dictionary<IModelObject, IModelObject> FetchOneEndRoleObjects(IEnumerable<IModelObject> sourceObjects, IRunTimeRole role, DataObjectLoadType loadType = DataObjectLoadType.Basic);

        /// <summary>
        /// Выполнить загрузку объектов по их ролям и вернуть загруженные объекты и сопоставление между исходными и полученными объектами в методе. (Но не созданные ModelObject)
        /// </summary>
        /// <param name="sourceObjects">Загружаемые объекты</param>
        /// <param name="role">Роль идудущая к загружаемым объектам</param>
        /// <param name="loadType">Тип загркзаемых данных объекта</param>
        FetchedData FetchByRoleAndGetFetchedData(IEnumerable<IModelObject> sourceObjects, IRunTimeRole role, DataObjectLoadType loadType = DataObjectLoadType.Basic);

        /// <summary>
        /// Получить объект ограниченного использования <see cref="IAbleToHaveId"/> с соответствующим идентификатором Id и одной из реализаций implementors. null - в случае отсутсвия объекта базе.
        /// </summary>
        /// <param name="id">ИД подходящего для идетификации объекта </param>
        /// <param name="implementors">Реализации класса IAbleToHaveId</param>
        IAbleToHaveId GetAbleToHaveIdObject(Guid id, IEnumerable<IRunTimeClass> implementors);

        /// <summary>
        /// Returns the CLR type of data objects stored under the given type id, so a type id can be
        /// mapped to a class.
        /// </summary>
        System.Type GetDataTypeByTypeId(short typeId);

        /// <summary>
        /// Returns the stored data object without wrapping it in a model object, unlike GetObject
        /// with the same identifier.
        /// </summary>
        ICoreObject GetDataObject(CoreObjectIdentifier identifier);
    }
}

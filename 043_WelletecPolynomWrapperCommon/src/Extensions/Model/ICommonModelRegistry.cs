using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Реестр объектов модели данных.
    /// </summary>
    public interface ICommonModelRegistry : IModelRegistry, IDisposable
    {
        /// <summary>
        /// Фабрика объектов модели данных.
        /// </summary>
        new ICommonModelFactory ModelObjectsFactory { get; }

        /// <summary>
        /// Фабрика участников.
        /// </summary>
        IMembersFactory MembersFactory { get; }

        /// <summary>
        /// Генератор идентификаторов объектов.
        /// </summary>
        IObjectIdGenerator ObjectIdGenerator { get; }

        #region String attribute

        /// <summary>
        /// Получить строковый атрибут.
        /// </summary>
        IStringAttribute GetStringAttribute(IStringAttributeData data);

        /// <summary>
        /// Получить  строковый атрибут.
        /// </summary>
        IStringAttribute GetStringAttribute(string attributeName, string value);

        /// <summary>
        /// Получить строковые атрибуты по имени.
        /// </summary>
        IEnumerable<IStringAttribute> GetStringAttributes(string attributeNameMask, string value);

        /// <summary>
        /// Создать строковый атрибут.
        /// </summary>
        IStringAttribute CreateStringAttribute(string attributeName, string value);

        #endregion

        #region Geo Locations

        /// <summary>
        /// Получить объект, имеющий географическую привязку.
        /// </summary>
        ILocateableApiObject GetLocateableObject(ILocationableObjectData data);

        #endregion

        #region Catalogization

        /// <summary>
        /// Получить базовый справочник.
        /// </summary>
        IBaseCatalog GetCatalog(Guid id);

        /// <summary>Получить базовый справочник.</summary>
        IBaseCatalog GetCatalog(IBaseCatalogData data);

        /// <summary>
        /// Получить базовый узел справочника.
        /// </summary>
        IBaseGroup GetCatalogNode(Guid id);

        /// <summary>Получить базовый узел справочника.</summary>
        IBaseGroup GetCatalogNode(IBaseGroupData data);

        #endregion

        #region "Метаинформация"

        /// <summary>
        /// Расширенная метаинформация.
        /// </summary>
        IFullMetaInformation FullMetaInformation { get;}

        /// <summary>
        /// Создать рефлексию времени выполнения для классификатора.
        /// </summary>
        IRunTimeClassifierReflection CreateRunTimeClassifierReflection(IRunTimeClassifier runTimeClassifier);
        #endregion

        #region Нумераторы

        /// <summary>
        /// Создать нумератор.
        /// </summary>
        /// <param name="numeratorOwner">Владелец нумератора.</param>
        /// <param name="defaultNumberTemplate">Шаблон номера по умолчанию.</param>
        /// <param name="id">Глобальный уникальный идентификатор.</param>
        INumerator CreateNumerator(INumeratorOwner numeratorOwner, string defaultNumberTemplate, Guid id);

        #endregion

        #region Sequence

        /// <summary>
        /// Создать новую последовательность.
        /// </summary>
        ISequence CreateSequence(Guid objectId);

        /// <summary>
        /// Удалить последовательность.
        /// </summary>
        void DeleteSequence(Guid objectId);

        /// <summary>
        /// Найти последовательность.
        /// </summary>
        /// <param name="id">Идентификатор объекта.</param>
        ISequence GetSequence(Guid id);
        #endregion Sequence
    }
}

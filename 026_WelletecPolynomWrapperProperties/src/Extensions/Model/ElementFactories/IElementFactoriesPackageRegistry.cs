using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Регистратор пакета "ElementFactories".
    /// 
    public interface IElementFactoriesPackageRegistry : IModelRegistry
    {
        /// 
        /// Фабрика объектов.
        /// 
        IElementFactoriesPackageFactory ModelObjectsFactory { get; }

        /// 
        /// Инициализация локальных параметров регистратора.
        /// 
        void Init(IPropertiesModelRegistry registry);

        /// 
        /// Создать фабрику элементов.
        /// 
        /// Группа.
        /// Фабрика элементов.
        IElementFactory CreateElementFactory(IGroup group);

        /// 
        /// Создать таблицу фабрик элментов.
        /// 
        /// Фабрика элементов.
        /// Префикс для таблицы фабрик элементов.
        /// Таблица фабрик элементов.
        IElementFactoryTable CreateElementFactoryTable(IElementFactory elementFactory, string prefix);

        /// 
        /// Создать таблицу определения видовой таблицы, используемой как шаблон.
        /// 
        /// Фабрика элементов.
        /// Ид.
        /// 
        /// Таблица определения видовой таблицы, используемой как шаблон.
        IViewpointTableDefinition CreateTemplateViewpointTableDefinition(IElementFactory elementFactory, Guid? id = null);

        /// <summary>
        /// Takes the parent table that the new row is created for.
        /// </summary>
        IElementFactoryTableRow CreateElementFactoryTableRow(IElementFactoryTable elementFactoryTable);

        /// 
        /// Создание таблицы видового 2D представления
        /// 
        /// 
        /// 
        IViewpointFactoryTable CreateViewpoint2dFactoryTable(IElementFactoryTableRow elementFactoryTableRow);

        /// <summary>
        /// 3D counterpart of CreateViewpoint2dFactoryTable. Both take the same table row, which
        /// exposes one 2D and one 3D table.
        /// </summary>
        IViewpointFactoryTable CreateViewpoint3dFactoryTable(IElementFactoryTableRow elementFactoryTableRow);

        /// <summary>
        /// The new row's absolute code is derived from its parent chain, as
        /// OnElementFactoryTableRowCodeChanged describes with "ВУ12.ф.1.ВФ2D.1". It is recalculated
        /// when the parent row's code changes.
        /// </summary>
        IViewpointFactoryTableRow CreateViewpointFactoryTableRow(IViewpointFactoryTable viewpointFactoryTable);

        /// 
        /// Получить фабрику элементов по идентификатору.
        /// 
        /// Идентификатор фабрики элементов.
        /// Фабрика элементов.
        IElementFactory GetElementFactory(Guid id);

        /// 
        /// Получить фабрику элементов по данным.
        /// 
        /// Данные фабрики элементов.
        /// Фабрика элементов.
        IElementFactory GetElementFactory(IElementFactoryData data);

        /// 
        /// Получить фабрику элементов по абсолютному коду.
        /// 
        /// Абсолютный код.
        /// Фабрика элементов.
        IElementFactory GetElementFactoryByAbsoluteCode(string absoluteCode);

        /// 
        /// Получить строку таблицы фабрик элементов по его абсолютному коду.
        /// 
        /// Абсолютный код.
        /// Строка таблицы фабрик элементов.
        IElementFactoryTableRow GetElementFactoryTableRowByAbsoluteCode(string absoluteCode);
        
    }
}

using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Фабрика элементов.
    /// 
    public interface IElementFactory: IAbleToHaveId, IDeleteable, IObjectWithCalculatableRight, ICodeableApiObject,
        IHavingSiblings, IAbsoluteCodeableApiObject, IStringAttributeOwner
    {
        /// 
        /// Данные фабрики элементов.
        /// 
        IElementFactoryData Data { get; }

        /// 
        /// Таблицы фабрик элементов.
        /// 
        IModelCollection<IElementFactoryTable> ElementFactoryTables { get; }

        /// 
        /// Группа.
        /// 
        IGroup Group { get; }

        /// 
        /// Таблицы определений видовых, используемые как шаблоны.
        /// 
        IModelCollection<IViewpointTableDefinition> TemplateViewpointTableDefinitions { get; }

        /// 
        /// Контракты предложений свойств по размещению.
        /// 
        /// Можно использовать при смешанном контракте.
        IModelCollection<IContractPropertySource> LocationContractPropertySources { get; }

        /// 
        /// Создать таблицу фабрик элемента.
        /// 
        /// Таблица фабрик элемента.
        IElementFactoryTable CreateElementFactoryTable();

        /// 
        /// Создать таблицу определения видовой, используемой как шаблон.
        /// 
        /// Идентификатор.
        /// 
        /// Таблица определения видовой, используемой как шаблон.
        IViewpointTableDefinition CreateTemplateViewpointTableDefinition(Guid? id = null);

        /// 
        /// Добавить (связать) контракт предложений свойств по размещению.
        /// 
        /// Контракт предложений свойств по размещению.
        void AddLocationContractPropertySource(IContractPropertySource cps);

        /// 
        /// Удалить (разорвать связь) контракт предложений свойств по размещению.
        /// 
        /// Контракт предложений свойств по размещению.
        void RemoveLocationContractPropertySource(IContractPropertySource cps);

        /// 
        /// Рассчитать код элемента фабрики с учетом кода группы. Вызывает обновление значения абсолютного кода у дочерних объектов.
        /// 
        void OnGroupCodeChanged();
    }
}

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Таблица фабрик элементов.
    /// 
    public interface IElementFactoryTable : IConceptAppointer, IAbleToHaveId, IDeleteable, IObjectWithCalculatableRight,
        IAbleToHaveChangeableName, IModelObject, IAbsoluteCodeableApiObject, IOwnerScope, IStructureItemWithTableSettings
    {
        /// 
        /// Данные таблицы фабрик элементов.
        /// 
        IElementFactoryTableData Data { get; }

        /// 
        /// Строки таблицы факторий элементов.
        /// 
        IModelCollection<IElementFactoryTableRow> ElementFactoryTableRows { get; }

        /// 
        /// Контракты предложений свойств.
        /// 
        IModelCollection<IContractPropertySource> CoreContractPropertySources { get; }

        /// 
        /// Контракты.
        /// 
        IModelCollection<IContract> CoreContracts { get; }

        /// 
        /// Фабрика элементов.
        /// 
        IElementFactory ElementFactory { get; }

        /// 
        /// Создать строку таблицы фабрик элементов.
        /// 
        /// Строка таблицы фабрик элементов.
        IElementFactoryTableRow CreateElementFactoryTableRow();

        /// 
        /// Добавить (связать) контракт предложений свойств по ядру.
        /// 
        /// Контракт предложений свойств.
        void AddCoreContractPropertySource(IContractPropertySource cps);

        /// 
        /// Удалить (разорвать связь) контракт предложений свойств по ядру.
        /// 
        /// Контракт предложений свойств.
        void RemoveCoreContractPropertySource(IContractPropertySource cps);

        /// 
        /// Префикс при импорте элементов офромрения.
        /// 
        string Prefix { get; set; }

        /// 
        /// Рассчитать код таблицы фабрик элементов с учетом кода фабрики элементов. Вызывает обновление значения абсолютного кода у дочерних объектов.
        /// 
        void OnElementFactoryCodeChanged();
    }
}

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Таблица видовых фабрик элементов.
    /// 
    public interface IViewpointFactoryTable : IConceptAppointer, IAbleToHaveId, IDeleteable, IObjectWithCalculatableRight,
        IOwnerScope, IModelObject
    {
        /// 
        /// Данные таблицы видовых фабрик.
        /// 
        IViewpointFactoryTableData Data { get; }

        /// 
        /// Строки таблица видовых фабрик.
        /// 
        IModelCollection<IViewpointFactoryTableRow> ViewpointFactoryTableRows { get; }

        /// 
        /// Строка таблицы фабрик элементов.
        /// 
        IElementFactoryTableRow ElementFactoryTableRow { get; }

        /// 
        /// Создать строки таблица видовых фабрик.
        /// 
        /// 
        IViewpointFactoryTableRow CreateViewpointFactoryTableRow();

    }
}

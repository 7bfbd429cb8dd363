using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Строка таблицы видовых фабрик.
    /// 
    public interface IViewpointFactoryTableRow : IPropertyOwner, IDeleteable, IObjectWithCalculatableRight,
        ICodeableApiObject, IHavingSiblings, IAbsoluteCodeableApiObject
    {
        /// 
        /// Данные строки таблицы видовых фабрик.
        /// 
        IViewpointFactoryTableRowData Data { get; }

        /// 
        /// Таблица видовых фабрик.
        /// 
        IViewpointFactoryTable ViewpointFactoryTable { get; }

        /// 
        /// Внутренний код.
        /// 
        string InnerCode { get; set; }

        /// 
        /// Рассчитать код строки таблицы видовых фабрик ("ВУ12.ф.1.ВФ2D.1") с учетом кода строки таблицы фабрик элементов.
        /// 
        void OnElementFactoryTableRowCodeChanged();
    }
}

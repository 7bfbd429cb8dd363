using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Определение видовой таблицы, используемой как шаблон.
    /// 
    public interface IViewpointTableDefinition : IPropertyOwner, IDeleteable
    {
        /// 
        /// Данные таблицы определения видовой таблицы, используемой как шаблон.
        /// 
        IViewpointTableDefinitionData Data { get; }

        /// 
        /// Фабрика элементов.
        /// 
        IElementFactory ElementFactory { get; }
        
    }
}

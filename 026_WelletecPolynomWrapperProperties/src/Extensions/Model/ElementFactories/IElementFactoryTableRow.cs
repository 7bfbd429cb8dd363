using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Строка таблицы фабрик элементов.
    /// 
    public interface IElementFactoryTableRow : IPropertyOwner, IDeleteable, IObjectWithCalculatableRight,
        IAbsoluteCodeableApiObject, ILinkable, ILocateableApiObject
    {
        /// 
        /// Данные таблицы фабрик элементов.
        /// 
        IElementFactoryTableRowData Data { get; }

        /// 
        /// Таблица фабрик элементов.
        /// 
        IElementFactoryTable ElementFactoryTable { get; }

        /// 
        /// Идентификатор.
        /// 
        Guid Guid { get; set; }

        /// 
        /// Рассчитать код таблицы видовых фабрик с учетом кода строки таблицы фабрик элементов. Вызывает обновление значения абсолютного кода у дочерних объектов.
        /// 
        void OnElementFactoryTableCodeChanged();

        /// 
        /// Основные свойства.
        /// 
        IModelCollection<IProperty> CoreProperties { get; }

        /// 
        /// Видовое 2D представление
        /// 
        IViewpointFactoryTable Viewpoint2dFactoryTable { get; }

        /// <summary>
        /// 3D counterpart of Viewpoint2dFactoryTable. Each row exposes a single table of each kind.
        /// </summary>
        IViewpointFactoryTable Viewpoint3dFactoryTable { get; }

        /// <summary>
        /// Creates the 2D view table owned by this row. Its codes follow this row's code through
        /// OnElementFactoryTableCodeChanged.
        /// </summary>
        IViewpointFactoryTable CreateViewpoint2dFactoryTable();

        /// <summary>
        /// Creates the 3D view table owned by this row. Its codes follow this row's code in the
        /// same way.
        /// </summary>
        IViewpointFactoryTable CreateViewpoint3dFactoryTable();

    }
}

using Welletec.Polynom.Api.Collections;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// 2D variant of ViewpointFactoryTable. It adds no members, and the constructor passes
    /// arguments to the base unchanged.
    /// </summary>
    class Viewpoint2dFactoryTable : ViewpointFactoryTable, IViewpoint2dFactoryTable
    {
        /// <summary>
        /// 2D фабрика таблиц представлений, по сути - это запись сущности "Фабрика объектов таблиц 2D-представлений" из базы данных.
        /// </summary>
        public Viewpoint2dFactoryTable(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }
    }
}

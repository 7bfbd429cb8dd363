using Welletec.Polynom.Api.Collections;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// 3D variant of ViewpointFactoryTable. It adds no members, and the constructor passes
    /// arguments to the base unchanged.
    /// </summary>
    class Viewpoint3dFactoryTable : ViewpointFactoryTable, IViewpoint3dFactoryTable
    {
        /// <summary>
        /// 3D фабрика таблиц представлений, по сути - это запись сущности "Фабрика объектов таблиц 3D-представлений" из базы данных.
        /// </summary>
        public Viewpoint3dFactoryTable(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }
    }
}

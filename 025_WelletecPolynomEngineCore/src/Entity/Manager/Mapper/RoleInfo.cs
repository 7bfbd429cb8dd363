/*
 * Plain value holding a run-time role together with the ColumnCidIndex and ColumnOidIndex
 * positions.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    internal struct RoleInfo
    {
        public IRunTimeRole TypeInfo;
        public int ColumnCidIndex;
        public int ColumnOidIndex;
    }

}

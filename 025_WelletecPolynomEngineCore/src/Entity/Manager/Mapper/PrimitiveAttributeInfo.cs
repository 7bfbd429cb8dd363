/*
 * Plain value pairing a member name with a column index.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    internal struct PrimitiveAttributeInfo
    {
        public string MemberName;
        public int ColumnIndex;
    }
}

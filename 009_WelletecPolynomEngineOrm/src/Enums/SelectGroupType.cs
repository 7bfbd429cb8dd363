/*
 * Lists None plus Union, Intersect and Except as ways to group selects.
 */
namespace Welletec.Polynom.Engine.Orm.Enums
{
    public enum SelectGroupType
    {
        None,
        Union,
        Intersect,
        Except
    }
}

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization
{
    /// <summary>
    /// Любой класс, которому принадлежит <see cref="IBaseGroup"/>
    /// </summary>
    public interface IBaseGroupMember : IModelObject
    {
        /// <summary>
        /// The group this member belongs to. It can be set, so membership can move between groups.
        /// </summary>
        IBaseGroup OwnerBaseGroup { get; set; }
    }
}

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization
{
    /// <summary>
    /// A model object that owns catalog groups.
    /// </summary>
    public interface IBaseGroupOwner : IModelObject
    {
    }
}

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
    /// <summary>
    /// A member that wraps a stored collection of data objects as model objects.
    /// </summary>
    public interface IStoredCollectionMember<out TModel> : IBaseCollectionWrappingMember<TModel>
    {
    }
}

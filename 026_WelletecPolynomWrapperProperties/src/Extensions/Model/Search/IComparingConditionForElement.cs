namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    /// <summary>
    /// Comparing condition whose compared side is an element (see <see cref="ComparingConditionForElement"/>).
    /// </summary>
    public interface IComparingConditionForElement : IComparingCondition
    {
    }
}

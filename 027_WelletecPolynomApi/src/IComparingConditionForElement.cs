namespace Welletec.Polynom.Api
{
    public interface IComparingConditionForElement : IComparingCondition
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface ISearchConditionTargetQualifier : IApiObject
    {
    }
}

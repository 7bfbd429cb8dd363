using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Composite;

namespace Welletec.Polynom.Api
{
    public interface IRunTimeClassifier : IApiObject
    {
        ObjectType RunTimeType { get; }
    }
}

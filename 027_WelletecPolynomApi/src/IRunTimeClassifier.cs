/*
 * Exposes the object type that a run-time classifier describes.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api
{
    public interface IRunTimeClassifier : IApiObject
    {
        ObjectType RunTimeType { get; }
    }
}

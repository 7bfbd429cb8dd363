/*
 * Contract with one PrepareDelete method; it does not extend IDeleteable.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    public interface IDeleteableWithPreparing
    {
        void PrepareDelete();
    }
}

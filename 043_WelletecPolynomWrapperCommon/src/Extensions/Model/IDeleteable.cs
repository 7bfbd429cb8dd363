/*
 * Contract with a single parameterless Delete method that returns nothing.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    public interface IDeleteable
    {
        void Delete();
    }
}

/*
 * Contract with a single CompleteCreate method that takes no arguments and returns nothing.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    public interface IInNeedToCompleteCreate
    {
        void CompleteCreate();
    }
}

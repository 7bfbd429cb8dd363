/*
 * Outcomes of a subscription attempt, with None meaning no outcome is set.
 */
namespace Welletec.Polynom.Api.Enums
{
    internal enum SubscribeResult
    {
        None,
        FirstSubscribe,
        Success,
        AlreadySubscribed,
    }
}

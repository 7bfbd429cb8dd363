namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.Actions;

/// <summary>
/// One action a broker message asks for.
/// </summary>
internal interface IExternalAuthorizationAction
{
    void Execute();
}

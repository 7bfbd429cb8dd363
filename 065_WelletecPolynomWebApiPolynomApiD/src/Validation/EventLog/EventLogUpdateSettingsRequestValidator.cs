/*
 * Registers the four settings properties of an EventLogUpdateSettingsRequest as rules but chains
 * no check to any of them, so every value passes.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.EventLog;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.EventLog;

public class EventLogUpdateSettingsRequestValidator : AbstractValidator<EventLogUpdateSettingsRequest>
{
    public EventLogUpdateSettingsRequestValidator()
    {
        RuleFor(x => x.AutoClearHistoryStorageTimeInDays);
        RuleFor(x => x.IsAutoClearEnabled);
        RuleFor(x => x.IsLoggingEnabled);
        RuleFor(x => x.IsLoggingEnabledGlobal);
    }
}

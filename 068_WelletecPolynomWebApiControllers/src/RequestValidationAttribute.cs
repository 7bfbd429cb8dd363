/*
 * Stops an action before it runs when a request argument is null or fails a FluentValidation
 * validator taken from the request's services. Each IWebApiRequest argument is checked by the
 * IValidator for its runtime type, and errors are written to ModelState. Any recorded failure sets
 * a 400 result that carries ModelState, so the action is skipped.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Welletec.Polynom.Web.Api.Controllers.Common
{
    public class RequestValidationAttribute : ActionFilterAttribute
    {
        public RequestValidationAttribute()
        {
        }

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var anyNull = false;
            foreach (var arg in context.ActionArguments)
            {
                if (arg.Value is IWebApiRequest model)
                {
                    var requestType = arg.Value.GetType();
                    // The lookup uses the runtime type, so a derived request needs its own
                    // registered validator. Without one, the argument passes unchecked.
                    var genericType = typeof(IValidator<>).MakeGenericType(requestType);
                    var validator = context.HttpContext.RequestServices.GetService(genericType);
                    if (validator != null)
                    {
                        // Clearing drops model-binding errors and errors from earlier arguments,
                        // so the response holds only this argument's failures.
                        context.ModelState.Clear();
                        var validationResults = Validate(validator, model);
                        if (validationResults != null && !validationResults.IsValid)
                        {
                            if (validationResults.Errors.Any())
                            {
                                anyNull = true;
                                validationResults.Errors.ForEach(validationError =>
                                {
                                    context.ModelState.TryAddModelError(validationError.PropertyName, validationError.ErrorMessage);
                                });
                            }
                        }
                    }
                }
                else if (arg.Value == null)
                {
                    anyNull = true; 
                    context.ModelState.Clear();
                    context.ModelState.TryAddModelError(arg.Key, ErrorStrings.RequestCannotBeNull);
                }
            }
            // Binding errors with no flagged argument become a response only when the cancellation
            // token is the sole action argument. They are then replaced by one generic
            // "NullRequest" entry. Otherwise an invalid ModelState is left for the action.
            if (!anyNull && !context.ModelState.IsValid && context.ActionArguments.Count == 1 && context.ActionArguments.TryGetValue("cancellationToken", out _))
            {
                context.ModelState.Clear();
                context.ModelState.TryAddModelError("NullRequest", ErrorStrings.RequestCannotBeProcessed);
                anyNull = true;
            }

            if (anyNull)
            {
                context.Result = new BadRequestObjectResult(context.ModelState);
            }
        }

        private ValidationResult? Validate(object validator, IWebApiRequest modelObj)
        {
            // Casting to the non-generic IValidator lets one method run validators for any request
            // type.
            return ((IValidator)validator).Validate(new ValidationContext<object>(modelObj));
        }
    }
}

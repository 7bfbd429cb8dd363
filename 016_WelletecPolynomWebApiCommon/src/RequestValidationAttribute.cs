/*
 * Validates Web API request arguments before a controller action runs, using FluentValidation
 * validators resolved from the request's service provider, and turns any failure into a 400
 * response. Validation is skipped entirely when the endpoint carries NoValidateAttribute. Each
 * action argument implementing IWebApiRequest is checked against the validator registered for its
 * runtime type, and a null argument is reported as an error under its parameter name. When errors
 * are found, setting context.Result stops the action from running and returns a problem+json body
 * built from ModelState.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Welletec.Polynom.Web.Api.Common
{
    /// <summary>
    /// Атрибут, выполняющий валидацию модели запроса.
    /// </summary>
    public class RequestValidationAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            // The match is on the exact type, so a subclass of NoValidateAttribute would not turn
            // validation off.
            var hasNoValidateAttribute = context.ActionDescriptor.EndpointMetadata
                .Any(m => m.GetType() == typeof(NoValidateAttribute));
            if (hasNoValidateAttribute)
            {
                return;
            }

            bool isInvalid = false;
            foreach (var argument in context.ActionArguments)
            {
                if (argument.Value is IWebApiRequest requestObj)
                {
                    Type modelType = argument.Value.GetType();

                    //сделать тип для валидатора из объекта
                    Type validator = typeof(IValidator<>).MakeGenericType(modelType);
                    //получаем валидатор
                    if (context.HttpContext.RequestServices.GetService(validator) is IValidator validatorObj)
                    {
                        // Binding errors already in ModelState are discarded once a validator
                        // exists for the argument, so only the validator's messages reach the
                        // response.
                        context.ModelState.Clear();
                        var result = Validate(validatorObj, requestObj);
                        if (result is not null && !result.IsValid && result.Errors.Any())
                        {
                            isInvalid = true;
                            result.Errors.ForEach(e => context.ModelState.TryAddModelError(e.PropertyName, e.ErrorMessage));
                        }
                    }
                }
                else if (argument.Value is null)
                {
                    isInvalid = true;
                    context.ModelState.Clear();
                    context.ModelState.TryAddModelError(argument.Key, ErrorStrings.RequestCannotBeNull);
                }
            }

            //если модель запроса пуста, то стоит проверить модель, переданную через Action
            if (!isInvalid && !context.ModelState.IsValid && context.ActionArguments.Count == 1 &&
                context.ActionArguments.TryGetValue("cancellationToken", out _))
            {
                context.ModelState.Clear();
                context.ModelState.TryAddModelError("NullRequest", ErrorStrings.RequestCannotBeProcessed);
                isInvalid = true;
            }
            if (isInvalid)
            {
                var statusCode = StatusCodes.Status400BadRequest;

                var validationProblem = new ValidationProblemDetails(context.ModelState)
                {
                    Status = statusCode,
                    Title = "Validation Error",
                    Detail = ErrorStrings.ValidationErrorOccurred,
                    Type = $"https://httpstatuses.com/{statusCode}",
                    Instance = context.HttpContext.Request.Path
                };
                validationProblem.Extensions["traceId"] = context.HttpContext.TraceIdentifier;

                // Assigning Result short-circuits the pipeline, so the action method is not
                // invoked.
                context.Result = new BadRequestObjectResult(validationProblem)
                {
                    ContentTypes = { "application/problem+json" },
                };
            }
        }

        /// <summary>
        /// The non-generic IValidator needs a validation context, so the request is wrapped in
        /// ValidationContext&lt;object&gt;.
        /// </summary>
        private ValidationResult Validate(object validator, IWebApiRequest modelObj)
        {
            return ((IValidator)validator).Validate(new ValidationContext<object>(modelObj));
        }
    }
}

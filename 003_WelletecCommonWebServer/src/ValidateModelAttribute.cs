/*
 * Action filter that finds the action's [FromBody] parameter and validates its bound value through
 * IDataModelValidator according to its DTO type. It merges the errors into the model state and
 * short-circuits with a 422 validation problem whenever that state is invalid.
 */
using System.Reflection;

using Welletec.Common.Web.DataModels;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Welletec.Common.Web.Server;

[AttributeUsage(AttributeTargets.Method, Inherited = false)]
public class ValidateModelAttribute : ActionFilterAttribute
{
    public override void OnActionExecuting(ActionExecutingContext context)
    {
        ControllerActionDescriptor? actionDescriptor = context.ActionDescriptor as ControllerActionDescriptor;
        // Only the first [FromBody] parameter is taken, and actions not described by a
        // ControllerActionDescriptor have none, so they are not validated.
        ParameterInfo? parameterInfo = Array.Find(actionDescriptor?.MethodInfo.GetParameters() ?? [], item => item.GetCustomAttribute(typeof(FromBodyAttribute)) is not null);

        if (parameterInfo?.Name is null)
        {
            return;
        }
        // A missing or null argument skips this filter's validation entirely.
        if (context.ActionArguments.TryGetValue(parameterInfo.Name, out object? model) is false || model is null)
        {
            return;
        }

        IDataModelValidator validator = context.HttpContext.RequestServices.GetRequiredService<IDataModelValidator>();
        // Any other type gets an empty dictionary, so only errors already recorded during model
        // binding can fail the request.
        ModelStateDictionary validationResult = model switch
        {
            AttributeDto attribute => validator.Validate(attribute),
            RoleDto role => validator.Validate(role),
            UserDto user => validator.Validate(user),
            UnitDto unit => validator.Validate(unit),
            PostDto post => validator.Validate(post),
            ProductDto product => validator.Validate(product),
            ProductWebServerDto server => validator.Validate(server),
            ProductDatabaseDto database => validator.Validate(database),
            ProductsKitDto kit => validator.Validate(kit),
            ProfileParameterDto parameter => validator.Validate(parameter),

            _ => new ModelStateDictionary()
        };

        // Merging keeps the earlier binding errors, so the check below also fails on those.
        context.ModelState.Merge(validationResult);

        if (context.ModelState.IsValid)
        {
            return;
        }

        ProblemDetailsFactory factory = context.HttpContext.RequestServices.GetRequiredService<ProblemDetailsFactory>();
        ValidationProblemDetails body = factory.CreateValidationProblemDetails(context.HttpContext, context.ModelState, StatusCodes.Status422UnprocessableEntity, Welletec.Resources.DataDoesNotMeetTheRequirements);

        // Setting Result stops the action from running and sends the problem details body with
        // status 422.
        context.Result = new UnprocessableEntityObjectResult(body);
    }
}

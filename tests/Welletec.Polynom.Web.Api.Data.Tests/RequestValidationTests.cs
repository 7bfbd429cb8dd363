using System.Globalization;
using FluentValidation;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Localization.Resources;
using Xunit;

namespace Welletec.Polynom.Web.Api.Data.Tests;

public class RequestValidationTests
{
    private sealed class CodeRequiredValidator : AbstractValidator<GetByCodeRequest>
    {
        public CodeRequiredValidator() => RuleFor(r => r.Code).NotEmpty().WithMessage(_ => ErrorStrings.Required);
    }

    private static ActionExecutingContext Run(string name, object? argument)
    {
        var services = new ServiceCollection().AddSingleton<IValidator<GetByCodeRequest>, CodeRequiredValidator>().BuildServiceProvider();
        var http = new DefaultHttpContext { RequestServices = services };
        var action = new ActionContext(http, new RouteData(), new ActionDescriptor { EndpointMetadata = new List<object>() });
        var context = new ActionExecutingContext(action, new List<IFilterMetadata>(), new Dictionary<string, object?> { [name] = argument }, new object());
        new RequestValidationAttribute().OnActionExecuting(context);
        return context;
    }

    [Fact]
    public void BadOrMissingRequest_IsRefusedWithTheLocalizedError()
    {
        var previous = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("en");
        try
        {
            var refused = Run("request", new GetByCodeRequest { Code = "" });
            var problem = Assert.IsType<ValidationProblemDetails>(Assert.IsType<BadRequestObjectResult>(refused.Result).Value);
            Assert.Equal(400, problem.Status);
            Assert.Equal(ErrorStrings.ValidationErrorOccurred, problem.Detail);
            Assert.Equal(new[] { "Field is required" }, problem.Errors["Code"]);

            var missing = Run("request", null);
            var nullProblem = Assert.IsType<ValidationProblemDetails>(Assert.IsType<BadRequestObjectResult>(missing.Result).Value);
            Assert.Equal(new[] { "Request cannot be null" }, nullProblem.Errors["request"]);

            Assert.Null(Run("request", new GetByCodeRequest { Code = "A-1" }).Result);
        }
        finally
        {
            CultureInfo.CurrentUICulture = previous;
        }
    }
}

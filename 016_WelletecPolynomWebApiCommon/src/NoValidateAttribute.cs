using Microsoft.AspNetCore.Mvc.Filters;

namespace Welletec.Polynom.Web.Api.Common
{
    /// <summary>
    /// Атрибут для отключения валидации модели запроса.
    /// </summary>
    public class NoValidateAttribute : Attribute, IActionFilter
    {
        /// <summary>
        /// Both hooks do nothing; the attribute matters only as endpoint metadata that
        /// RequestValidationAttribute looks for to skip validation.
        /// </summary>
        public void OnActionExecuting(ActionExecutingContext context)
        {
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
        }
    }
}

// Request and pipeline helpers the server uses.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.FileProviders;
using Microsoft.Net.Http.Headers;

namespace Welletec.Common.Web.Extensions
{
    public static class WebExtensions
    {
        /// <summary>The bearer token of the Authorization header, or null when there is none.</summary>
        public static string? GetJwtAccessToken(this IHeaderDictionary headers)
        {
            var value = headers[HeaderNames.Authorization].ToString();
            const string prefix = "Bearer ";
            return value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? value[prefix.Length..].Trim() : null;
        }

        /// <summary>Serves the files of the given folder under the request path.</summary>
        public static IApplicationBuilder UseCommonAssets(this IApplicationBuilder app, string path, string requestPath)
            => app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(path), RequestPath = requestPath });

        /// <summary>Points a request for ".../assets/..." below an application at the common "/assets/...".</summary>
        public static IApplicationBuilder UseRewriteAssets(this IApplicationBuilder app)
            => app.Use(async (context, next) =>
            {
                var path = context.Request.Path.Value;
                var index = path?.IndexOf("/assets/", StringComparison.OrdinalIgnoreCase) ?? -1;
                if (index > 0)
                    context.Request.Path = path![index..];
                await next(context);
            });
    }
}

namespace Welletec.Common.Web.Providers
{
    /// <summary>Binds a [FromBody] Guid from the body text (plain or a JSON string); an empty body gives a null Guid?.</summary>
    public class GuidFromBodyModelBinderProvider : IModelBinderProvider
    {
        public IModelBinder? GetBinder(ModelBinderProviderContext context)
            => context.BindingInfo.BindingSource == BindingSource.Body && (context.Metadata.ModelType == typeof(Guid) || context.Metadata.ModelType == typeof(Guid?))
                ? new Binder() : null;

        private sealed class Binder : IModelBinder
        {
            public async Task BindModelAsync(ModelBindingContext bindingContext)
            {
                using var reader = new StreamReader(bindingContext.HttpContext.Request.Body);
                var text = (await reader.ReadToEndAsync()).Trim().Trim('"');
                if (text.Length == 0 && bindingContext.ModelType == typeof(Guid?))
                    bindingContext.Result = ModelBindingResult.Success(null);
                else if (Guid.TryParse(text, out var value))
                    bindingContext.Result = ModelBindingResult.Success(value);
                else
                    bindingContext.ModelState.TryAddModelError(bindingContext.ModelName, $"'{text}' is not a valid identifier.");
            }
        }
    }
}

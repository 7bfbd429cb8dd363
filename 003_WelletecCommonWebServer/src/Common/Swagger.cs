// Swagger helpers the server's controllers use: excluding actions and tagging controllers.
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace Welletec.Common.Web.Swagger;

/// <summary>Leaves the controller or action out of the Swagger document.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public sealed class SwaggerExcludeAttribute : Attribute
{
}

/// <summary>Puts the controller's or action's operations under the given tag.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public sealed class SwaggerTagAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

public static class SwaggerGenOptionsExtensions
{
    public static void UseSwaggerExclude(this SwaggerGenOptions options)
        => options.DocInclusionPredicate((_, api) => FindAttribute<SwaggerExcludeAttribute>(api) == null);

    /// <summary>Operations are grouped by their SwaggerTag (the controller name without one); the document lists tags in the given order.</summary>
    public static void UseSwaggerTags(this SwaggerGenOptions options, IEnumerable<string> tags)
    {
        options.TagActionsBy(api => [FindAttribute<SwaggerTagAttribute>(api)?.Name
            ?? (api.ActionDescriptor as ControllerActionDescriptor)?.ControllerName ?? string.Empty]);
        options.DocumentFilter<TagsOrderDocumentFilter>((object)tags.ToArray());
    }

    private static T? FindAttribute<T>(ApiDescription api) where T : Attribute
        => api.ActionDescriptor is ControllerActionDescriptor action
            ? action.MethodInfo.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault()
              ?? action.ControllerTypeInfo.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault()
            : null;

    private sealed class TagsOrderDocumentFilter(string[] tags) : IDocumentFilter
    {
        public void Apply(OpenApiDocument document, DocumentFilterContext context)
        {
            var used = document.Paths.Values.SelectMany(path => path.Operations.Values).SelectMany(operation => operation.Tags).Select(tag => tag.Name).ToHashSet();
            document.Tags = tags.Where(used.Contains).Concat(used.Except(tags)).Select(name => new OpenApiTag { Name = name }).ToList();
        }
    }
}

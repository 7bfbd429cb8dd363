using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Welletec.Polynom.Web.Host;

/// <summary>
/// Reads a value declared as one of the API's interfaces (the actions take their requests as
/// interfaces) as the class the interface names in [JsonDerivedType], else as the one class of the
/// API's assemblies that implements it. Written by the runtime type.
/// </summary>
public class RequestInterfaceConverterFactory : JsonConverterFactory
{
    private static readonly Dictionary<Type, Type> Implementations = new();

    public override bool CanConvert(Type typeToConvert) =>
        typeToConvert.IsInterface && typeToConvert.Namespace?.StartsWith("Welletec.") == true
        && typeToConvert.GetCustomAttribute<JsonConverterAttribute>() is null
        // A marker interface (no members, e.g. a tree node of several kinds) has nothing to write by itself.
        && (FindImplementation(typeToConvert) is not null || typeToConvert.GetProperties().Length == 0 && typeToConvert.GetInterfaces().Length == 0);

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) =>
        (JsonConverter)Activator.CreateInstance(
            typeof(InterfaceConverter<>).MakeGenericType(typeToConvert), FindImplementation(typeToConvert))!;

    internal static Type FindImplementation(Type type)
    {
        lock (Implementations)
        {
            if (Implementations.TryGetValue(type, out var known))
                return known;

            var found = type.GetCustomAttributes<JsonDerivedTypeAttribute>()
                .Select(a => a.DerivedType).FirstOrDefault(t => IsCreatable(t, type));
            if (found is null)
            {
                var candidates = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetName().Name?.StartsWith("Welletec.") == true)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.OfType<Type>(); } })
                    .Where(t => IsCreatable(t, type)).Take(2).ToList();
                found = candidates.Count == 1 ? candidates[0] : null;
            }
            return Implementations[type] = found;
        }
    }

    private static bool IsCreatable(Type candidate, Type type) =>
        candidate is { IsClass: true, IsAbstract: false, IsGenericTypeDefinition: false } && type.IsAssignableFrom(candidate)
        && candidate.GetConstructor(Type.EmptyTypes) is not null;

    private sealed class InterfaceConverter<T>(Type implementation) : JsonConverter<T>
    {
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            (T)JsonSerializer.Deserialize(ref reader, implementation, options);

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) =>
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }
}

/// <summary>
/// Binds an action parameter declared as one of the API's interfaces from the query string (the
/// [FromQuery] requests) as the class the JSON reader takes for it.
/// </summary>
public class RequestInterfaceModelBinderProvider : IModelBinderProvider
{
    public IModelBinder GetBinder(ModelBinderProviderContext context)
    {
        var type = context.Metadata.ModelType;
        if (context.BindingInfo.BindingSource != BindingSource.Query || !type.IsInterface
            || type.Namespace?.StartsWith("Welletec.") != true || RequestInterfaceConverterFactory.FindImplementation(type) is not { } implementation)
            return null;
        var metadata = context.MetadataProvider.GetMetadataForType(implementation);
        return new Binder(context.CreateBinder(metadata), metadata);
    }

    private sealed class Binder(IModelBinder inner, ModelMetadata metadata) : IModelBinder
    {
        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {
            ModelBindingResult result;
            using (bindingContext.EnterNestedScope(metadata, bindingContext.FieldName, bindingContext.ModelName, null))
            {
                await inner.BindModelAsync(bindingContext);
                result = bindingContext.Result;
            }
            bindingContext.Result = result;
        }
    }
}

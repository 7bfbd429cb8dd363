/*
 * Reads and writes the minor version's storage configuration by loading the Common and Tools
 * assemblies from a given folder and calling their members through reflection. Each public
 * operation runs inside Execute, which creates a collectible FolderLoadContext, does the
 * reflection work and then unloads the context. HasConfigurationAssemblies only checks that both
 * files exist. The other methods throw if an expected type or member is missing.
 */
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Extensions;
using System.Reflection;
using System.Runtime.Loader;

namespace Welletec.Polynom.FastMigration.Model;

/// <summary>
/// Работает с конфигурацией минорной версии без жесткой ссылки на Common/Tools.
/// </summary>
public static class MinorConfigurationProbe
{
    private const string CommonAssemblyFile = "Welletec.Polynom.Common.dll";
    private const string ToolsAssemblyFile = "Welletec.Polynom.Tools.dll";
    /// <summary>
    /// Type names are looked up with throwOnError set to true, so a missing type raises an
    /// exception instead of yielding null.
    /// </summary>
    private const string EnvironmentTypeName = "Welletec.Polynom.Common.Environment";
    private const string ConfigurationFactoryTypeName = "Welletec.Polynom.Tools.Config.ConfigurationFactory";
    private const string ConfigurationInterfaceTypeName = "Welletec.Polynom.Tools.Config.IConfiguration";
    private const string StorageInterfaceTypeName = "Welletec.Polynom.Tools.Config.IStorageConfiguration";
    private const string ConfigurationExtensionsTypeName = "Welletec.Polynom.Tools.Extensions.ConfigurationExtensions";
    private const string AuthorizationInfoTypeName = "Welletec.Polynom.Tools.AuthorizationInfo";

    public static bool HasConfigurationAssemblies(string folder)
        => File.Exists(Path.Combine(folder, CommonAssemblyFile)) && File.Exists(Path.Combine(folder, ToolsAssemblyFile));

    public static string? GetStorageConfigurationPath(string folder)
        => Execute(folder, context =>
        {
            // StorageConfigurationFileName is read as a static property, hence the null target; if
            // the property is absent, MissingMemberException is thrown.
            string? path = (string?)(context.LoadFromAssemblyPath(Path.Combine(folder, CommonAssemblyFile))
                .GetType(EnvironmentTypeName, true)!
                .GetProperty("StorageConfigurationFileName", BindingFlags.Public | BindingFlags.Static)
                ?? throw new MissingMemberException(EnvironmentTypeName, "StorageConfigurationFileName"))
                .GetValue(null);
            // Blank values give null, and relative paths are resolved against the folder: for
            // example, "conf/storage.xml" under "/app" becomes "/app/conf/storage.xml".
            return string.IsNullOrWhiteSpace(path)
                ? null
                : Path.IsPathRooted(path) ? path : Path.GetFullPath(Path.Combine(folder, path));
        });

    public static bool TryResolveStorage(string folder, string storageName, out string? error)
    {
        // A lambda cannot assign an out parameter, so the message is captured in this local and
        // copied to error afterwards.
        string? message = null;
        bool result = Execute(folder, context =>
        {
            MethodInfo method = LoadTools(context, folder)
                .GetType(ConfigurationFactoryTypeName, true)!
                .GetMethod("GetStorageConfiguration", BindingFlags.Public | BindingFlags.Static, null, [typeof(string)], null)
                ?? throw new MissingMethodException(ConfigurationFactoryTypeName, "GetStorageConfiguration(string)");
            // Only the factory call is guarded; a missing type or method found earlier still
            // propagates out of this method.
            try
            {
                // A null return also yields false, but leaves error null.
                return method.Invoke(null, [storageName]) != null;
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps the factory's own exception, so the inner message is reported
                // when there is one.
                message = (ex.InnerException ?? ex).Message;
                return false;
            }
        });
        error = message;
        return result;
    }

    public static void WriteStorageConfiguration(string folder, IStorageConfiguration storage)
    {
        ArgumentNullException.ThrowIfNull(storage);
        Execute(folder, context =>
        {
            Assembly tools = LoadTools(context, folder);
            MethodInfo create = tools.GetType(ConfigurationFactoryTypeName, true)!
                .GetMethod("Create", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null)
                ?? throw new MissingMethodException(ConfigurationFactoryTypeName, "Create()");
            // The storage is added to a fresh configuration from Create(), which the Write call
            // below then persists.
            object configuration = create.Invoke(null, null)!;
            object target = (tools.GetType(ConfigurationInterfaceTypeName, true)!
                .GetMethod("CreateStorage", [typeof(string)]) ?? throw new MissingMethodException(ConfigurationInterfaceTypeName, "CreateStorage(string)"))
                .Invoke(configuration, [storage.Name])!;
            Type contract = tools.GetType(StorageInterfaceTypeName, true)!;
            // Id and SchemaName are optional and are skipped if the property is absent or
            // read-only; every other property must be writable.
            SetProperty(contract, target, "Id", storage.Id, false);
            SetProperty(contract, target, "ProviderType", storage.ProviderType, true);
            SetProperty(contract, target, "DataSource", storage.DataSource, true);
            SetProperty(contract, target, "Port", storage.Port, true);
            SetProperty(contract, target, "InitialCatalog", storage.InitialCatalog, true);
            SetProperty(contract, target, "SchemaName", storage.SchemaName, false);
            // The authorization object is rebuilt from the folder's own AuthorizationInfo type,
            // because the caller's object belongs to a type from another load context and would
            // not be accepted by the property.
            object authorization = (tools.GetType(AuthorizationInfoTypeName, true)!
                .GetMethod("Create", BindingFlags.Public | BindingFlags.Static, null, [typeof(string), typeof(string)], null)
                ?? throw new MissingMethodException(AuthorizationInfoTypeName, "Create(string, string)"))
                .Invoke(null, [storage.AuthorizationInfo.UserName, storage.AuthorizationInfo.Password])!;
            SetProperty(contract, target, "AuthorizationInfo", authorization, true);
            // Write is found by scanning the public static methods: the first one-parameter
            // overload that accepts the configuration's runtime type.
            MethodInfo write = tools.GetType(ConfigurationExtensionsTypeName, true)!
                .GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "Write" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(configuration.GetType()))
                ?? throw new MissingMethodException(ConfigurationExtensionsTypeName, "Write(IConfiguration)");
            write.Invoke(null, [configuration]);
            // This value only satisfies Execute's generic signature.
            return true;
        });
    }

    private static Assembly LoadTools(AssemblyLoadContext context, string folder)
    {
        // Common is loaded explicitly before Tools, and any further dependencies are resolved
        // through FolderLoadContext.Load.
        context.LoadFromAssemblyPath(Path.Combine(folder, CommonAssemblyFile));
        return context.LoadFromAssemblyPath(Path.Combine(folder, ToolsAssemblyFile));
    }

    private static void SetProperty(Type declaringInterface, object target, string name, object? value, bool required)
    {
        // The interface property is tried first, then the concrete type's property.
        PropertyInfo? property = declaringInterface.GetProperty(name) ?? target.GetType().GetProperty(name);
        if (property == null || !property.CanWrite)
        {
            if (required)
                throw new MissingMemberException(declaringInterface.FullName ?? declaringInterface.Name, name);
            return;
        }
        // Nullable types are unwrapped, so a value bound for int? is converted to int. An enum is
        // parsed from the value's text, and other mismatches go through Convert.ChangeType; for
        // example, the string "5432" becomes the int 5432. A null value is assigned as is.
        Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
        if (value != null && !type.IsInstanceOfType(value))
            value = type.IsEnum ? Enum.Parse(type, value.ToString()!) : Convert.ChangeType(value, type);
        property.SetValue(target, value);
    }

    private static T Execute<T>(string folder, Func<AssemblyLoadContext, T> action)
    {
        var context = new FolderLoadContext(folder);
        try
        {
            return action(context);
        }
        finally
        {
            // Unloading runs even when the action throws; the assemblies are freed only after
            // nothing references them.
            context.Unload();
        }
    }

    private sealed class FolderLoadContext : AssemblyLoadContext
    {
        private readonly string _folder;

        public FolderLoadContext(string folder) : base("PolynomMinorMigrationProbe", isCollectible: true)
            => _folder = folder;

        /// <summary>
        /// Returning null for files absent from the folder lets the default context supply
        /// framework and host assemblies.
        /// </summary>
        protected override Assembly? Load(AssemblyName assemblyName)
        {
            string file = Path.Combine(_folder, $"{assemblyName.Name}.dll");
            return File.Exists(file) ? LoadFromAssemblyPath(file) : null;
        }
    }
}

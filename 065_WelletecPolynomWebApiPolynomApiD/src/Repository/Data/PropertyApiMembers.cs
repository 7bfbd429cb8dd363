using System.Reflection;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Members of the property area that the client API's objects (027's Objects classes) hold publicly but
/// 027's interfaces do not declare: each reads or calls the object's own public member.
/// </summary>
internal static class PropertyApiMembers
{
    private static T Get<T>(object apiObject, string name)
        => (T)(apiObject.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(apiObject)
               ?? throw new NotSupportedException($"{apiObject.GetType().Name}.{name}"));

    private static void Set(object apiObject, string name, object? value)
        => (apiObject.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)
            ?? throw new NotSupportedException($"{apiObject.GetType().Name}.{name}")).SetValue(apiObject, value);

    private static object? Call(object apiObject, string name, params object?[] args)
    {
        var method = apiObject.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                         .FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length
                                              && m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue))
                     ?? throw new NotSupportedException($"{apiObject.GetType().Name}.{name}");
        var values = method.GetParameters().Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray();
        try
        {
            return method.Invoke(apiObject, values);
        }
        catch (TargetInvocationException e) when (e.InnerException is not null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    extension(IFormulaAppointer appointer)
    {
        public IApiReadOnlyCollection<IAppointedFormula> AllAppointedFormulas => Get<IApiReadOnlyCollection<IAppointedFormula>>(appointer, "AllAppointedFormulas");

        public IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
            => (IAppointedFormula)Call(appointer, "AddAppointedFormula", formulaTargetQualifier, formula)!;
    }

    extension(INestedContractPropertySourceWrapper wrapper)
    {
        public IContractPropertySource ContainingItem => Get<IContractPropertySource>(wrapper, "ContainingItem");

        public IContractPropertySource NestedItem => Get<IContractPropertySource>(wrapper, "NestedItem");
    }

    extension(IPermission permission)
    {
        public IApiReadOnlyCollection<IPermissionItem> PermissionItems => Get<IApiReadOnlyCollection<IPermissionItem>>(permission, "PermissionItems");
    }

    extension(ILinkedPropertyInfo info)
    {
        public ILinkable LinkableItem
        {
            get => Get<ILinkable>(info, "LinkableItem");
            set => Set(info, "LinkableItem", value);
        }
    }

    extension(IPropDefGroup group)
    {
        public string Name
        {
            get => Get<string>(group, "Name");
            set => Set(group, "Name", value);
        }

        public IRtfString Description => Get<IRtfString>(group, "Description");
    }
}

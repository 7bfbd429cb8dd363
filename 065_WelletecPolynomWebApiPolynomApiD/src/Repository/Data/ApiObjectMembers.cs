using System.Reflection;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Members every client object of the Polynom API (027's Objects classes) holds publicly but 027's
/// interfaces do not declare. Each reads the object's own public member; once the interface declares
/// the member, the interface member is used instead of these.
/// </summary>
internal static class ApiObjectMembers
{
    private static T Get<T>(object apiObject, string name)
        => (T)((apiObject.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new NotSupportedException($"{apiObject.GetType().Name}.{name}"))
            .GetValue(apiObject, BindingFlags.DoNotWrapExceptions, null, null, null))!;

    private static object? Call(object apiObject, string name, params object?[] args)
    {
        var method = apiObject.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                         .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length)
                     ?? throw new NotSupportedException($"{apiObject.GetType().Name}.{name}");
        return method.Invoke(apiObject, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    /// <summary>The plain-text description, written through the object's rich-text description.</summary>
    public static void SetDescription(IApiObject apiObject, string description)
        => Get<IRtfString>(apiObject, "Description").Value = description;

    extension(IGroup group)
    {
        public IApiReadOnlyCollection<IGroup> Groups => Get<IApiReadOnlyCollection<IGroup>>(group, "Groups");
        public IGroup CreateGroup(string name) => (IGroup)Call(group, "CreateGroup", name, null, null, null, ObjectStorageType.Persistent)!;
        public string Name
        {
            get => Get<string>(group, "Name");
            set => group.GetType().GetProperty("Name")!.SetValue(group, value, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>The plain text of the object's rich-text description.</summary>
    public static string GetDescription(IApiObject apiObject) => Get<IRtfString>(apiObject, "Description").ToPlainText();

    extension(ICatalog catalog)
    {
        public IApiReadOnlyCollection<IGroup> Groups => Get<IApiReadOnlyCollection<IGroup>>(catalog, "Groups");
    }

    extension(IApiObject apiObject)
    {
        /// <summary>Deletes the object (catalogs, groups, elements, references).</summary>
        public void Delete() => Call(apiObject, "Delete");
    }

    extension(ILinkable element)
    {
        public ILink GetLink(ILinkDefinitionEnd linkDefinitionEnd) => (ILink)Call(element, "GetLink", linkDefinitionEnd)!;
    }

    extension(IGroupPropertyOwner owner)
    {
        public IApiReadOnlyCollection<IBaseGroup> ParentGroups => Get<IApiReadOnlyCollection<IBaseGroup>>(owner, "ParentGroups");
        public IApiReadOnlyCollection<IRestrictedListGroupPropertyOwnerItem> RestrictedListItems
            => Get<IApiReadOnlyCollection<IRestrictedListGroupPropertyOwnerItem>>(owner, "RestrictedListItems");
    }
}

using System.Collections;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository;
using Xunit;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Tests;

/// <summary>
/// Whether the current user may read an element's files, by the rights its group gives the user's roles.
/// </summary>
public class SecurityRepositoryTests
{
    [Fact]
    public async Task File_is_readable_only_when_the_group_gives_read_to_one_of_the_users_roles()
    {
        var own = StandIn.Of<IRole>(("ObjectId", 1), ("ObjectType", (ObjectType)7));
        var other = StandIn.Of<IRole>(("ObjectId", 2), ("ObjectType", (ObjectType)7));

        Assert.False(await CanReadFile(own, other));
        Assert.True(await CanReadFile(own, own));
    }

    private static Task<bool> CanReadFile(IRole userRole, IRole readerRole)
    {
        var right = StandIn.Of<IStructureRight>(("Subject", readerRole), ("Read", true));
        var group = StandIn.Of<IGroup>(("Security", StandIn.Of<IGroupSecurity>(("Rights", new Items<IStructureRight>(right)))));
        var element = StandIn.Of<IElement>(("OwnerGroup", group));
        var user = StandIn.Of<IUser>(("AllRoles", new Items<IRole>(userRole)));
        var session = StandIn.Of<ISession>(
            ("Objects", StandIn.Of<ISessionObjects>(("Get", element))),
            ("SecurityManager", StandIn.Of<ISecurityManager>(("CurrentUser", user))));
        var repository = new SecurityRepository(NullLogger<SecurityRepository>.Instance, StandIn.Of<IPolynomApiMapper>(), session);
        return repository.CanReadFileAsync(10, 1, 0);
    }

    /// <summary>Answers each member named in its values (a Func&lt;object?&gt; value is called for each answer); every other member gives the default.</summary>
    public class StandIn : DispatchProxy
    {
        private readonly Dictionary<string, object?> _values = [];

        public static T Of<T>(params (string Name, object? Value)[] values)
        {
            var proxy = Create<T, StandIn>()!;
            foreach (var (name, value) in values)
            {
                ((StandIn)(object)proxy)._values[name] = value;
            }
            return proxy;
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args) =>
            _values.TryGetValue(method!.Name.Replace("get_", ""), out var value) ? (value is Func<object?> answer ? answer() : value)
            : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    internal sealed class Items<T>(params T[] items) : IApiReadOnlyCollection<T> where T : IApiObject
    {
        private readonly IQueryable<T> _query = items.AsQueryable();
        public int Count => items.Length;
        public Type ElementType => typeof(T);
        public Expression Expression => _query.Expression;
        public IQueryProvider Provider => _query.Provider;
        public int ObjectId => 0;
        public ObjectType ObjectType => default;
        public ApiObjectIdentifier Identifier => default;
        public bool IsValid() => true;
        public event NotifyCollectionChangedEventHandler? CollectionChanged { add { } remove { } }
        public IReadOnlyList<T> GetRange(int index = 0, int count = int.MaxValue) => items.Skip(index).Take(count).ToList();
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

using Welletec.Polynom.Api;

namespace Welletec.Polynom.Wrapper.FullMdm.Interfaces
{
    /// <summary>Scope of every standard reference.</summary>
    public interface IAllStandardReferencesScope : IPropertyOwnerScope
    {
    }

    /// <summary>Scope whose owners are worked out from other scopes.</summary>
    public interface IDynamicPropertyOwnerScope : IPropertyOwnerScope
    {
    }

    /// <summary>Owners of one scope that the other scope does not hold.</summary>
    public interface IExceptPropertyOwnerScope : IDynamicPropertyOwnerScope
    {
    }

    /// <summary>Owners that both scopes hold.</summary>
    public interface IIntersectPropertyOwnerScope : IDynamicPropertyOwnerScope
    {
    }

    /// <summary>Owners linked with the owners of another scope.</summary>
    public interface ILinkedWithPropertyOwnerScope : IDynamicPropertyOwnerScope
    {
    }

    /// <summary>Owners of either scope.</summary>
    public interface IUnionPropertyOwnerScope : IDynamicPropertyOwnerScope
    {
    }

    /// <summary>Owners found by a full-text search.</summary>
    public interface IFullTextSearchScope : IPropertyOwnerScope
    {
    }
}

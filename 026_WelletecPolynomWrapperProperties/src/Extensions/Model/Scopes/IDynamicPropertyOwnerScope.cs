namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// Scope of property owners whose content is worked out from other scopes (set operations).
    /// </summary>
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
}

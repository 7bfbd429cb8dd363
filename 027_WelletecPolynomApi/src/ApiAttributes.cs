namespace Welletec.Polynom.Api
{
    /// <summary>Product lines that a member was introduced for.</summary>
    public enum ProductFeature
    {
        International,
        TCS
    }

    /// <summary>Marks the product version in which a member appeared.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class FeatureVersionAttribute(ProductFeature feature, string version) : Attribute
    {
        public ProductFeature Feature { get; } = feature;
        public string Version { get; } = version;
    }

    /// <summary>Marks a type whose behaviour changed in the given product version.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class FeatureVersionCommentAttribute(ProductFeature feature, string version) : Attribute
    {
        public ProductFeature Feature { get; } = feature;
        public string Version { get; } = version;
    }

    /// <summary>Marks a member whose value may be used as an item of the type root collection.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class CompatibleWithTypeRootCollectionItemAttribute : Attribute
    {
    }

    /// <summary>Names the API interface that the marked class serves objects of.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ApiObjectContainerAttribute(Type containerType) : Attribute
    {
        public Type ContainerType { get; } = containerType;
    }

    /// <summary>Marks a class that a proxy of its API object is generated for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GenerateApiObjProxyAttribute : Attribute
    {
    }

    /// <summary>Marks an operation that is restricted to privileged callers.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class RestrictedOperationAttribute : Attribute
    {
    }
}

using System;

namespace Welletec.Polynom.Engine.Metamodel.StandardStereotypes;

// The standard stereotypes as .NET types. Model elements carry them as applied stereotype
// instances, found by the type's Name (MetamodelExtensions.GetStereoTypeInstance); generated
// wrapper classes carry the marker ones as attributes.

/// <summary>Marks a generated class as a model class.</summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class IsModelClass : Attribute
{
}

/// <summary>Marks a model class that has a single instance.</summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class IsSingleton : Attribute
{
}

/// <summary>Marks an element defined outside the model (not generated).</summary>
public sealed class IsExternal : Attribute
{
}

/// <summary>Descriptive data of a class.</summary>
public sealed class ClassInfo : Attribute
{
    public string ClassDescription { get; set; }
}

/// <summary>Storage name of an element, for classes and attributes alike.</summary>
public sealed class PersistentMapping : Attribute
{
    public string PersistentName { get; set; }
}

/// <summary>Storage table of a class.</summary>
public sealed class PersistentMappingTable : Attribute
{
    public string PersistentName { get; set; }

    public TableMapping TableMapping { get; set; }
}

/// <summary>Storage column of an attribute, with its index settings.</summary>
public sealed class PersistentMappingAttribute : Attribute
{
    public string PersistentName { get; set; }

    public int DataSize { get; set; }

    public bool IsIndexed { get; set; }

    public bool IsUnique { get; set; }

    public int IndexGroup { get; set; }
}

/// <summary>Association end whose whole collection is fetched at once.</summary>
public sealed class IsFetchAll : Attribute
{
}

/// <summary>Attribute always read together with its object.</summary>
public sealed class IsAlwaysFetch : Attribute
{
}

/// <summary>Attribute read only when first asked for.</summary>
public sealed class IsDelayedFetch : Attribute
{
}

/*
 * Extension helpers over the metamodel interfaces. Stereotype instances are found by comparing the
 * applied stereotype's classifier name with a CLR type's simple name, and their attribute values
 * feed class descriptions and persistent names. Other helpers build dotted names under
 * WrapperAssemblyPrefix, walk subclass trees, and collect properties across superclasses and
 * super-interfaces, skipping any property whose name was already taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;

namespace Welletec.Polynom.Engine.Metamodel.Extensions;

public static class MetamodelExtensions
{
    public const string WrapperAssemblyPrefix = "Welletec.Polynom.Wrapper";

    public static IInstanceSpecification? GetStereoTypeInstance(this IModelElement modelElement, Type stereoType)
    {
        // Only the Type's Name is compared, without namespace, and the first applied stereotype
        // with that classifier name wins.
        return modelElement.AppliedStereotypes.FirstOrDefault(t => t.Classifier.Name == stereoType.Name);
    }

    public static IValueSpecification? GetStereoTypeValue(this IModelElement modelElement, Type stereoType, string attributeName)
    {
        return modelElement.GetStereoTypeInstance(stereoType)?[attributeName];
    }

    public static T? GetStereoTypeValue<T>(this IModelElement modelElement, Type stereoType, string attributeName, T defaultValue = default)
    {
        var instanceSpecification = modelElement.GetStereoTypeInstance(stereoType);
        // Returns default when the stereotype is not applied or has no such attribute.
        if (instanceSpecification == null)
            return default;
        var valueSpecification = instanceSpecification[attributeName];
        if(valueSpecification == null)
            return default;
        return (T?)(valueSpecification as ILiteralValue)?.Value;
    }

    public static string FullName(this IClassifier classifier)
    {
        // For a classifier named Pump owned by model Core this gives WrapperAssemblyPrefix
        // followed by ".Core.Pump".
        return $"{WrapperAssemblyPrefix}.{classifier.Owner.Model.Name}.{classifier.Name}";
    }

    public static string QualifiedName(this IClassifier classifier)
    {
        return $"{classifier.Owner.Model.Name}.{classifier.Name}";
    }

    public static string GetNameSpace(this IModel model)
    {
        return $"{WrapperAssemblyPrefix}.{model.Name}";
    }

    public static string? GetClassDescription(this IClass aClass)
    {
        var classDescription = aClass.GetStereoTypeValue(typeof(ClassInfo), "ClassDescription", aClass.GetType().Name);
        return classDescription?.Replace("\"", "");
    }

    public static string? GetPersistentName(this IModelElement modelElement, string? prefix = null, bool useSelfName = true)
    {
        var isClassifier = modelElement is IClassifier;
        var persistentStereoType = typeof(PersistentMapping);
        // Sources are tried in order: PersistentMapping, then PersistentMappingTable for
        // classifiers or PersistentMappingAttribute for other elements, then the element's own
        // Name. Double quotes are stripped from each.
        var persistentName = modelElement.GetStereoTypeValue(persistentStereoType, "PersistentName")?.ToString().Replace("\"", "");
        if (string.IsNullOrEmpty(persistentName))
            persistentName = modelElement.GetStereoTypeValue(isClassifier ? typeof(PersistentMappingTable) : typeof(PersistentMappingAttribute), 
                "PersistentName")?.ToString().Replace("\"", "");
        
        if (string.IsNullOrEmpty(persistentName))
        {
            // With useSelfName false and no stereotype value, null is returned before any prefix
            // is applied.
            if (!useSelfName)
                return null;
           
            persistentName = modelElement.Name?.Replace("\"", "");
        }
        if (!string.IsNullOrEmpty(prefix))
            persistentName = $"{prefix}{persistentName}";
        // The prefix is added before shortening, so it counts toward the length limit.
        return PersistentNameHandler(persistentName!);
    }
    
    private static string? PersistentNameHandler(string persistentName)
    {
        // Upper-cases the name and caps it at 22 characters by replacing the tail with the
        // original length. A 30-character name keeps its first 20 characters plus "30"; a name of
        // exactly 22 characters is left as is.
        persistentName = persistentName.ToUpper();
        var length = persistentName.Length.ToString();
        return persistentName.Length > 22 
            ? persistentName.Substring(0, 22 - length.Length) + length
            : persistentName;
    }

    /// <summary>
    /// An end counts as multiple when its upper bound exceeds one. EndA, EndB and the role names
    /// read fixed indexes 0 and 1, so they need at least two entries.
    /// </summary>
    public static bool IsMultiple(this IAssociationEnd associationEnd) => associationEnd.Multiplicity.High > 1;
    public static IAssociationEnd EndA(this IAssociation association) => association.AssociationEnds[0];
    public static IAssociationEnd EndB(this IAssociation association) => association.AssociationEnds[1];
    public static string RoleAName(this IClass aClass) => aClass.Roles[0];
    public static string RoleBName(this IClass aClass) => aClass.Roles[1];

    public static IEnumerable<IClass> AllSubClasses(this IClass aClass)
    {
        // Yields all direct subclasses first, then, for each direct subclass in turn, its full
        // descendant list from the recursive call.
        foreach (var subClass in aClass.SubClasses)
        {
            yield return subClass;
        }
        foreach (var subClass in aClass.SubClasses.SelectMany(AllSubClasses))
        {
            yield return subClass;
        }
    }
    
    
    private static void GetOrderedProperties(IClass aClass, List<IProperty> properties)
    {
        foreach (var iClass in aClass.SuperInterfaces)
        {
            AddProperties(properties, iClass.AllProperties);
        }
        AddProperties(properties, aClass.Properties);
    }
    
    private static void RecursiveOrderedProperties(IClass aClass, List<IProperty> properties)
    {
        // Recursing before collecting puts the root superclass's properties first. Because
        // AddProperty keeps the first name seen, an inherited property hides a same-named one
        // declared lower in the hierarchy.
        if (aClass.SuperClass != null) 
            RecursiveOrderedProperties(aClass.SuperClass, properties);

        GetOrderedProperties(aClass, properties);
    }

    private static void AddProperty(List<IProperty> properties, IProperty property)
    {
        // Linear scan by name: a name already present is skipped, so the first occurrence wins.
        if (properties.All(t => t.Name != property.Name))
        {
            properties.Add(property);
        }
    }
    
    private static void AddProperties(List<IProperty> properties, IEnumerable<IProperty> propertiesToAdd)
    {
        foreach (var iProperty in propertiesToAdd)
        {
            AddProperty(properties, iProperty);
        }
    }
    
    public static IList<IProperty> AllOrderedProperties(this IClassifier classifier)
    {
        var properties = new List<IProperty>();
        if (classifier is IClass aClass)
            RecursiveOrderedProperties(aClass, properties);
        else
            AddProperties(properties, classifier.AllProperties);

        return properties;
    }

    public static IList<IProperty> OrderedProperties(this IClassifier classifier)
    {
        // Non-class classifiers return their Properties unfiltered, while classes get their
        // Properties with duplicate names dropped.
        if (classifier is not IClass aClass)
            return classifier.Properties.ToList();

        var properties = new List<IProperty>();
        AddProperties(properties, aClass.Properties);
        return properties;
    }

    public static IClassifier? GetInheritedFromClassifier(this IAssociationEnd associationEnd)
    {
        // Returns the type at the opposite end of the association, not this end's own type.
        return associationEnd.OtherEnd.TypeClassifier;
    }
}

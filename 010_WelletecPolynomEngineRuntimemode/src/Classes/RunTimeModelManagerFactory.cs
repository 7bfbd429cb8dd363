/*
 * Holds one process-wide registry of runtime model elements, indexed by Guid, name, short id and
 * CLR Type, with every index guarded by a single lock. Create hashes a model source's info names
 * into a Guid and hands back one cached manager per distinct hash. The setters fill one or more
 * indexes. Classes, interfaces and enumerations also go through SetRunTimeClassifier into the
 * shared classifier indexes, and a model is stored as a package as well. Getters return null for
 * unknown keys, and Clear empties every index together with the manager cache.
 */
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;
using System.Text;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes;

public static class RunTimeModelManagerFactory
{
    /// <summary>
    /// The one lock for all dictionaries. Setters that call SetRunTimeClassifier take it again
    /// while already holding it, which works because Monitor locks are reentrant for the owning
    /// thread.
    /// </summary>
    private static readonly object Locker = new object();

    /// <summary>
    /// Keyed by the hash of the source's info names, not by the source instance, so two sources
    /// listing the same names in the same order share one manager.
    /// </summary>
    private static readonly Dictionary<Guid, IRunTimeModelManager> RunTimeModelManagers = new();
    private static readonly Dictionary<Guid, IRunTimeModel> ModelDictionary = new();
    private static readonly Dictionary<Guid, IRunTimePackage> PackageDictionary = new();
    private static readonly Dictionary<Guid, IRunTimeInterface> InterfaceDictionary = new();
    private static readonly Dictionary<Guid, IRunTimeClass> ClassDictionary = new();
    private static readonly Dictionary<Guid, IRunTimeEnumeration> EnumerationDictionary = new();
    private static readonly Dictionary<Guid, IRunTimeAssociation> AssociationDictionary = new();
    private static readonly Dictionary<Guid, IRunTimeAssociationClassInfo> AssociationClassInfoDictionary = new();
    /// <summary>
    /// The name-keyed indexes below keep only the last element registered under a given name, short
    /// id or type. An earlier element with the same key stays reachable only through its Guid.
    /// </summary>
    private static readonly Dictionary<string, IRunTimeModel> ModelByNameDictionary = new();
    private static readonly Dictionary<string, IRunTimeClassifier> ClassifierByQualifiedNameDictionary = new();
    private static readonly Dictionary<Guid, IRunTimeClassifier> ClassifierByIdDictionary = new();
    private static readonly Dictionary<short, IRunTimeClassifier> ClassifierByShortClassIdDictionary = new();
    private static readonly Dictionary<string, IRunTimeClassifier> ClassifierByFullNameDictionary = new();
    private static readonly Dictionary<Type, IRunTimeClassifier> ClassifierByTypeDictionary = new();
    private static readonly Dictionary<IRunTimeClassifier, Type> TypeByClassifierDictionary = new();

    /// <summary>
    /// Names are appended in enumeration order with no separator, so infos "AB","C" and "A","BC"
    /// both build "ABC" and hash to the same Guid, while "C","AB" gives a different one.
    /// </summary>
    private static Guid GetModelSourceHash(IModelSource modelSource)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var info in modelSource.GetModelInfos())
        {
            sb.Append(info.Name);
        }

        return FastMd5.CalculateToGuid(Encoding.ASCII.GetBytes(sb.ToString()));
    }

    public static IRunTimeModelManager Create(IModelSource modelSource)
    {
        // The hash is computed before taking the lock because reading the source and hashing touch
        // none of the shared dictionaries.
        Guid modelSourceHash = GetModelSourceHash(modelSource);
        lock (Locker)
        {
            // The lookup and the Add run under the same lock, so concurrent callers with an equal
            // hash all receive the same instance.
            if (RunTimeModelManagers.TryGetValue(modelSourceHash, out var value))
            {
                return value;
            }

            // The manager is constructed while the lock is held. If the constructor throws,
            // nothing is added and the next call tries again.
            value = new RunTimeModelManager(modelSource);
            RunTimeModelManagers.Add(modelSourceHash, value);
            return value;
        }
    }

    public static IRunTimeModel? GetRunTimeModel(Guid modelId)
    {
        lock (Locker)
        {
            return ModelDictionary.GetValueOrDefault(modelId);
        }
    }

    public static IRunTimeModel? GetRunTimeModel(string modelName)
    {
        lock (Locker)
        {
            return ModelByNameDictionary.GetValueOrDefault(modelName);
        }
    }

    public static void SetRunTimeModel(Guid modelId, IRunTimeModel model)
    {
        lock (Locker)
        {
            ModelDictionary[modelId] = model;
            // The model is also registered as a package under its own id, so
            // GetRunTimePackage(modelId) returns the model itself.
            PackageDictionary[modelId] = model;
            // A later model with the same Name replaces the earlier one in the name index, while
            // both stay reachable by id.
            ModelByNameDictionary[model.Name] = model;
        }
    }

    public static IRunTimeAssociationClassInfo? GetRunTimeAssociationClassInfo(Guid associationClassId)
    {
        lock (Locker)
        {
            return AssociationClassInfoDictionary.GetValueOrDefault(associationClassId);
        }
    }

    public static void SetRunTimeAssociationClassInfo(Guid associationClassId, IRunTimeAssociationClassInfo classInfo)
    {
        lock (Locker)
        {
            AssociationClassInfoDictionary[associationClassId] = classInfo;
        }
    }

    public static IRunTimePackage? GetRunTimePackage(Guid packageId)
    {
        lock (Locker)
        {
            return PackageDictionary.GetValueOrDefault(packageId);
        }
    }

    public static void SetRunTimePackage(Guid packageId, IRunTimePackage package)
    {
        lock (Locker)
        {
            PackageDictionary[packageId] = package;
        }
    }

    public static IRunTimeInterface? GetRunTimeInterface(Guid interfaceId)
    {
        lock (Locker)
        {
            return InterfaceDictionary.GetValueOrDefault(interfaceId);
        }
    }

    public static IRunTimeInterface? GetRunTimeInterface(string fullName)
    {
        lock (Locker)
        {
            // Despite the parameter name, this searches the qualified-name index rather than the
            // full-name index.
            if (ClassifierByQualifiedNameDictionary.TryGetValue(fullName, out var value))
            {
                // The qualified-name index is shared by all classifiers, so this yields null when
                // the name belongs to a class or enumeration rather than an interface.
                return value as IRunTimeInterface;
            }

            return null;
        }
    }

    public static void SetRunTimeInterface(Guid interfaceId, IRunTimeInterface inInterface)
    {
        lock (Locker)
        {
            InterfaceDictionary[interfaceId] = inInterface;
            // The interface must expose ShortClassId, QualifiedName and FullName here, because
            // SetRunTimeClassifier reads all three.
            SetRunTimeClassifier(interfaceId, inInterface);
        }
    }

    public static IRunTimeClassifier? GetRunTimeClassifier(Guid classifierId)
    {
        lock (Locker)
        {
            return ClassifierByIdDictionary.GetValueOrDefault(classifierId);
        }
    }

    public static IRunTimeClassifier? GetRunTimeClassifier(short shortClassifierId)
    {
        lock (Locker)
        {
            return ClassifierByShortClassIdDictionary.GetValueOrDefault(shortClassifierId);
        }
    }

    public static IRunTimeClassifier? GetRunTimeClassifier(Type type)
    {
        lock (Locker)
        {
            return ClassifierByTypeDictionary.GetValueOrDefault(type);
        }
    }

    public static IRunTimeClassifier? GetRunTimeClassifierByQualifiedName(string qualifiedName)
    {
        lock (Locker)
        {
            return ClassifierByQualifiedNameDictionary.GetValueOrDefault(qualifiedName);
        }
    }

    public static IRunTimeClassifier? GetRunTimeClassifierByFullName(string fullName)
    {
        lock (Locker)
        {
            return ClassifierByFullNameDictionary.GetValueOrDefault(fullName);
        }
    }

    /// <summary>
    /// Indexes a classifier four ways. Each index overwrites independently, so a new classifier
    /// that reuses only an old one's short id displaces it from that index alone.
    /// </summary>
    private static void SetRunTimeClassifier(Guid classifierId, IRunTimeClassifier classifier)
    {
        lock (Locker)
        {
            ClassifierByIdDictionary[classifierId] = classifier;
            ClassifierByShortClassIdDictionary[classifier.ShortClassId] = classifier;
            ClassifierByQualifiedNameDictionary[classifier.QualifiedName] = classifier;
            ClassifierByFullNameDictionary[classifier.FullName] = classifier;
        }
    }

    public static void SetRunTimeClassifierType(IRunTimeClassifier classifier, Type type)
    {
        // The classifier's own ClassifierType is set before and outside the lock, so another
        // thread may see the property before the two dictionaries are updated.
        classifier.ClassifierType = type;
        lock (Locker)
        {
            // The type map works both ways. Re-registering a classifier with a new type updates
            // TypeByClassifierDictionary, but the old type's entry still points to the classifier.
            ClassifierByTypeDictionary[type] = classifier;
            TypeByClassifierDictionary[classifier] = type;
        }
    }

    public static IRunTimeClass? GetRunTimeClass(Guid classId)
    {
        lock (Locker)
        {
            return ClassDictionary.GetValueOrDefault(classId);
        }
    }

    public static void SetRunTimeClass(Guid classId, IRunTimeClass aClass)
    {
        lock (Locker)
        {
            ClassDictionary[classId] = aClass;
            SetRunTimeClassifier(classId, aClass);
        }
    }

    public static void SetRunTimeEnumeration(Guid classId, IRunTimeEnumeration enumeration)
    {
        lock (Locker)
        {
            EnumerationDictionary[classId] = enumeration;
            SetRunTimeClassifier(classId, enumeration);
        }
    }

    public static IRunTimeAssociation? GetRunTimeAssociation(Guid associationId)
    {
        lock (Locker)
        {
            return AssociationDictionary.GetValueOrDefault(associationId);
        }
    }

    public static void SetRunTimeAssociation(Guid associationId, IRunTimeAssociation association)
    {
        lock (Locker)
        {
            AssociationDictionary[associationId] = association;
        }
    }

    /// <summary>
    /// Returns only what SetRunTimeClassifierType recorded. A classifier that never passed through
    /// it yields null even if its ClassifierType was set elsewhere.
    /// </summary>
    public static Type? GetType(IRunTimeClassifier classifier)
    {
        lock (Locker)
        {
            return TypeByClassifierDictionary.GetValueOrDefault(classifier);
        }
    }

    /// <summary>
    /// Because the manager cache is emptied too, the next Create for any source builds a fresh
    /// manager. ClassifierType values already written onto classifier objects are left as they are.
    /// </summary>
    public static void Clear()
    {
        lock (Locker)
        {
            RunTimeModelManagers.Clear();

            ModelDictionary.Clear();
            PackageDictionary.Clear();
            InterfaceDictionary.Clear();
            ClassDictionary.Clear();
            EnumerationDictionary.Clear();
            AssociationDictionary.Clear();
            AssociationClassInfoDictionary.Clear();
            ModelByNameDictionary.Clear();
            ClassifierByQualifiedNameDictionary.Clear();
            ClassifierByIdDictionary.Clear();
            ClassifierByShortClassIdDictionary.Clear();
            ClassifierByFullNameDictionary.Clear();
            ClassifierByTypeDictionary.Clear();
            TypeByClassifierDictionary.Clear();
        }
    }

    /// <summary>
    /// Only the Guid index lives here. Lookups of enumerations by name, short id or type go through
    /// the GetRunTimeClassifier overloads, which return them as plain classifiers.
    /// </summary>
    public static IRunTimeEnumeration? GetRunTimeEnumeration(Guid id)
    {
        lock (Locker)
        {
            return EnumerationDictionary.GetValueOrDefault(id);
        }
    }
}

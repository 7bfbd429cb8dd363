/*
 * Supplies model definitions and deployers taken from wrapper assemblies. Open stores the embedded
 * Sys.xml model and each listed assembly's embedded "<ModelName>.xml" resource in
 * ModelContentDictionary, keyed by model id. GetDeployers loads the same assemblies again, binds
 * their types to the run-time classifiers known to RunTimeModelManagerFactory and collects the
 * IDeployer instances they declare. Both look for each assembly file in the wrappers path first
 * and the server path second, and both log a failing assembly and go on with the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Common.VerInfo;
using Welletec.Polynom.Engine.Core.Entity.Collection;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Metamodel.Xml;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools;
using Log = Welletec.Polynom.Tools.Log.Logger;

namespace Welletec.Polynom.Engine.Core.RunTimeInfo
{
    /// <summary>
    ///     Represents model source for current assembly.
    /// </summary>
    public class AssemblyModelSource : ModelSource
    {
        #region Fields & properties

        private IList<Runtimemodel.Classes.AssemblyWrapperInfo> ModelInfos { get; }
        private string WrappersPath { get; set; }
        /// <summary>
        /// Filled only by LoadAssemblyModelTypes and never cleared, so each call to GetDeployers
        /// appends the deployers of every assembly again.
        /// </summary>
        private IList<IDeployer> Deployers { get; } = new List<IDeployer>();

        /// <summary>
        /// Set once in the constructor from the model names alone, not from assembly contents.
        /// </summary>
        public override Guid Hash { get; }

        #endregion

        #region ctor

        /// <summary>
        ///     Creates model source for current assembly.
        /// </summary>
        /// <param name="modelInfos">List of assembly model info.</param>
        /// <param name="wrappersPath">Path for interface and class wrapper assemblies.</param>
        public AssemblyModelSource(IList<Runtimemodel.Classes.AssemblyWrapperInfo> modelInfos, string wrappersPath = null)
        {
            ModelInfos = modelInfos ?? throw new ArgumentNullException(nameof(modelInfos));
            // With no wrappers path given, assemblies are looked up in the directory of this
            // engine assembly's file.
            WrappersPath = wrappersPath ?? Path.GetDirectoryName(typeof(AssemblyModelSource).Assembly.GetExecutingPath());
            var sb = new StringBuilder();
            foreach (var info in modelInfos)
            {
                sb.Append(info.ModelName);
            }
            // Names are joined with no separator and ASCII-encoded before hashing, so order counts
            // and ["A","BC"] and ["AB","C"] yield the same hash; non-ASCII characters all encode
            // as '?'.
            Hash = FastMd5.CalculateToGuid(Encoding.ASCII.GetBytes(sb.ToString()));
        }

        #endregion

        #region Static members

        /// <summary>
        /// Follows Owner links to the root and returns the root cast to IRunTimeModel, since model
        /// is overwritten on each step. For class, package, model the steps give null, null, model;
        /// if the root is not a model the result is null even when an element in between is one.
        /// </summary>
        private static IRunTimeModel GetModel(IRunTimeElement element)
        {
            IRunTimeModel model;
            do
            {
                model = element as IRunTimeModel;
                element = element.Owner;
            } while (element != null);

            return model;
        }

        private void LoadAssemblyModelTypes(Assembly assembly)
        {
            var types = assembly.GetTypes();
            // Keyed by simple name over every type whose name starts with "I", not only
            // interfaces; ToDictionary throws when two such types share a name in different
            // namespaces.
            var interfaces = types.Where(t => t.Name.StartsWith("I"))
                                  .ToDictionary(i => i.Name, i => i);
            foreach (var type in types)
            {
                var classifier = RunTimeModelManagerFactory.GetRunTimeClassifierByFullName(type.FullName);
                if (classifier != null)
                {
                    Type targetType;
                    if (classifier is IRunTimeClass)
                    {
                        // A class Pump is bound to IPump when the assembly has a type of that
                        // name, otherwise to Pump itself; non-class classifiers use the type
                        // itself.
                        if (!interfaces.TryGetValue("I" + type.Name, out targetType))
                            targetType = type;
                    }
                    else
                        targetType = type;
                    // A collection type already set, for example by a "...Collection" type met
                    // earlier, is kept; otherwise ICoreObject types get
                    // CoreObjectWrapperCollection over the target type.
                    if (classifier.ClassifierCollectionType == null &&
                        typeof(ICoreObject).IsAssignableFrom(type))
                    {
                        var collectionType = typeof(CoreObjectWrapperCollection<>).MakeGenericType(targetType);
                        classifier.ClassifierCollectionType = collectionType;
                    }

                    // When an interface was chosen, both it and the class are registered,
                    // interface first and class last.
                    if (targetType != type)
                        RunTimeModelManagerFactory.SetRunTimeClassifierType(classifier, targetType);

                    RunTimeModelManagerFactory.SetRunTimeClassifierType(classifier, type);

                    // Deploy and OpenObjectSpace are looked up by name and stored as null when
                    // absent; the class must sit under a root model element, or ArgumentException
                    // ends processing of this assembly in the caller's catch.
                    if (Attribute.IsDefined(type, typeof(IsModelClass)))
                    {
                        var model = GetModel(classifier);
                        if (model != null)
                        {
                            model.DeployMethod = type.GetMethod("Deploy");
                            model.OpenObjectSpaceMethod = type.GetMethod("OpenObjectSpace");
                        }
                        else
                            throw new ArgumentException("model");
                    }
                }
                else if (type.Name.Contains("Collection"))
                {
                    // Reached only for names with no classifier: every "Collection" in the name is
                    // removed, so Ns.PumpCollection is attached to the classifier of Ns.Pump if
                    // one exists.
                    classifier =
                        RunTimeModelManagerFactory.GetRunTimeClassifierByFullName(type.Namespace + "." +
                                                                                  type.Name.Replace("Collection", ""));
                    if (classifier != null)
                        classifier.ClassifierCollectionType = type;
                }
                else if (typeof(IDeployer).IsAssignableFrom(type))
                {
                    // Only IDeployer types with a public parameterless constructor are created;
                    // others are skipped silently, and a type matched by a branch above is never
                    // considered here.
                    var constructor = type.GetConstructor(Type.EmptyTypes);
                    if (constructor != null)
                        Deployers.Add((IDeployer) constructor.Invoke(Array.Empty<object>()));
                }
            }
        }

        /// <summary>
        /// Returns the path under the wrappers path when that file exists, else the path under the
        /// server path; if neither exists, the exception names the server path.
        /// </summary>
        private string GetWrapperAssemblyFileName(string assemblyName)
        {
            var fullPath = Path.Combine(WrappersPath, assemblyName);
            if (File.Exists(fullPath))
                return fullPath;

            fullPath = Path.Combine(global::Welletec.Polynom.Common.Environment.ServerPath, assemblyName);
            if (!File.Exists(fullPath))
                throw new AssemblyFileNotFoundException(fullPath);

            return fullPath;
        }

        #endregion

        #region Implement members

        /// <summary>
        ///     Opens source, prepare all data for the dictionaries.
        /// </summary>
        public override void Open()
        {
            // The system model every wrapper model uses ships with the engine.
            var sys = new XmlModelLoader(ResourceExtractor.GetTextResource(typeof(AssemblyModelSource).Assembly, "Sys.xml")).ModelInfo;
            // The indexer replaces any entry already stored under the system model id.
            ModelContentDictionary[sys.Id] = sys.Data;

            if (ModelInfos.Count <= 0)
                return;

            // A failure (such as a wrapper assembly that is not deployed) is logged and skips only
            // that model; the others are still loaded.
            foreach (var modelInfo in ModelInfos)
            {
                try
                {
                    var fullPath = GetWrapperAssemblyFileName(modelInfo.AssemblyName);
                    var assembly = Assembly.LoadFrom(fullPath);

                    if (assembly == null)
                        throw new AssemblyFileNotFoundException(fullPath);

                    var json =
                        ResourceExtractor.GetTextResource(assembly, modelInfo.ModelName + ".xml");

                    // A missing or empty model resource is reported the same way as a missing
                    // assembly file.
                    if(string.IsNullOrEmpty(json))
                        throw new AssemblyFileNotFoundException(fullPath);

                    var loader = new XmlModelLoader(json);
                    // Add throws on a repeated model id, which skips that model through the catch
                    // below.
                    ModelContentDictionary.Add(loader.ModelInfo.Id, loader.ModelInfo.Data);
                }
                catch (Exception ex)
                {
                    Log.Current.Error(ex);
                }
            }
        }

        /// <summary>
        ///     Determines list of <see cref="IDeployer" />.
        /// </summary>
        /// <returns>List of deployers.</returns>
        public override IList<object> GetDeployers()
        {
            foreach (var modelInfo in ModelInfos)
            {
                try
                {
                    var fullPath = GetWrapperAssemblyFileName(modelInfo.AssemblyName);
                    // Unlike Open, which loads by path, this loads by the assembly identity read
                    // from the file's metadata.
                    var assembly = Assembly.Load(AssemblyName.GetAssemblyName(fullPath)) ??
                                   throw new AssemblyFileNotFoundException(fullPath);
                    
                    LoadAssemblyModelTypes(assembly);
                }
                catch (Exception ex)
                {
                    Log.Current.Error(ex);
                }
            }

            // Returns the deployers of every assembly that loaded; errors are only logged.
            return Deployers.Cast<object>().ToList();
        }

        /// <summary>
        ///     Closes source.
        /// </summary>
        public override void Close()
        {
        }

        /// <summary>
        ///     Sets model by <see cref="ModelInfo" />.
        /// </summary>
        /// <param name="id">Id of the model.</param>
        /// <param name="data">Model data.</param>
        public override void SetModel(Guid id, string data)
        {
            // Ничего делать не требуется, т.к. модель получена из сборок
        }

        #endregion
    }
}

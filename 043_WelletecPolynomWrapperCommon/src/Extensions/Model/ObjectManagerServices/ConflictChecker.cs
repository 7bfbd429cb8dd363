/*
 * Decides whether any object in a batch has a conflict, and exposes the runtime class type ids
 * that are able to have one. The static constructor runs once per process. It scans loaded
 * assemblies whose names start with Welletec.Polynom.Wrapper for types assignable to
 * IAbleToHaveConflictData and stores their runtime TypeIds. Check turns each matching core object
 * into its model object through the factory and asks that object whether it has a conflict.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;


namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.ObjectManagerServices
{
    public class ConflictChecker : IConflictsChecker
    {
        private readonly IModelObjectsFactory _factory;
        private static readonly IReadOnlyList<int> AbleToHaveConflictClassesTypeIds;

        static ConflictChecker()
        {
            var typesOfAbleToDelayMergeClasses = new List<int>();
            // Only assemblies already loaded when this type is first used are scanned, so an
            // assembly loaded later adds no ids.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(t => t.GetName().Name?.StartsWith("Welletec.Polynom.Wrapper") == true)
                .SelectMany(s => s.GetTypes())
                .Where(p => typeof(IAbleToHaveConflictData).IsAssignableFrom(p));

            foreach (var type in assemblies)
            {
                var runTimeClassinfo = RunTimeModelManagerFactory.GetRunTimeClassifier(type) as Engine.Runtimemodel.Interfaces.IRunTimeClass;
                // Types with no runtime class (interfaces among them) are skipped.
                if (runTimeClassinfo == null)
                    continue;
                typesOfAbleToDelayMergeClasses.Add((int)runTimeClassinfo.TypeId);
            }

            AbleToHaveConflictClassesTypeIds = typesOfAbleToDelayMergeClasses;
        }

        public ConflictChecker(IModelObjectsFactory factory)
        {
            _factory = factory;
        }

        public IEnumerable<int> AbleToHaveConflictClassIds => AbleToHaveConflictClassesTypeIds;

        public bool Check(IReadOnlyCollection<ICoreObject> objects)
        {
            foreach (var coreObject in objects)
            {
                if (!(coreObject is IAbleToHaveConflictData))
                    continue;

                // A model object that isn't IAbleToHaveConflict counts as having no conflict. The
                // first conflict found ends the scan with true, so an empty collection gives
                // false.
                if ((_factory.Create(coreObject) as IAbleToHaveConflict)?.IsThereConflict() == true)
                    return true;
            }

            return false;
        }
    }
}

/*
 * Maps between tree object descriptors and the model objects they name; a descriptor is a class id
 * string plus a Guid object id. A static constructor scans every loaded assembly once for concrete
 * classes that implement ILocateableApiObject. It builds a shared table from each class's static
 * LocationClassId to its LocationDataRunTimeClass. GetObject uses that table forward, normalising
 * version "1" class ids first, and asks the model registry for the object. GetObjectInfo uses it
 * backward, matching the object's data TypeId to a table entry.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView
{
    public class CoreObjectInfoResolver : ObjectInfoResolver
    {
        /// <summary>
        /// Filled only by the static constructor, which adds entries through a cast back to
        /// Dictionary.
        /// </summary>
        protected static readonly IReadOnlyDictionary<string, IRunTimeClass> ClassIdToTypeIdMap;

        static CoreObjectInfoResolver()
        {
            ClassIdToTypeIdMap = new Dictionary<string, IRunTimeClass>();
            var locationableType = typeof(ILocateableApiObject);
            // Types are added in name order. A class id seen twice makes Dictionary.Add throw, and
            // any exception here fails type initialization for the resolver.
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies()
                         .SelectMany(assembly => assembly.GetTypes().Where(type => locationableType.IsAssignableFrom(type) && type.IsClass && !type.IsAbstract))
                         .OrderBy(type => type.Name))
            {
                var classIdProperty = type.GetProperty("LocationClassId", BindingFlags.Public | BindingFlags.Static);
                if (classIdProperty == null)
                    throw new NullReferenceException($"{type} has no public static property {"LocationClassId"}");
                // A null value, or a value of another type, becomes null through the as cast and
                // is reported as a wrong return type.
                var classId = classIdProperty.GetValue(null) as string;
                if (classId == null)
                    throw new ArgumentException($"{type} public static property {"LocationClassId"} return type should be string.");
                var dataRunTimeClassIdProperty = type.GetProperty("LocationDataRunTimeClass", BindingFlags.Public | BindingFlags.Static);
                if (dataRunTimeClassIdProperty == null)
                    throw new NullReferenceException($"{type} has no public static property {"LocationDataRunTimeClass"}");
                var dataRunTimeClassId = dataRunTimeClassIdProperty.GetValue(null) as IRunTimeClass;
                if (dataRunTimeClassId == null)
                    throw new ArgumentException($"{type} public static property {"LocationDataRunTimeClass"} return type should be {nameof(IRunTimeClass)}.");
                ((Dictionary<string, IRunTimeClass>)ClassIdToTypeIdMap).Add(classId, dataRunTimeClassId);
            }
        }

        public CoreObjectInfoResolver(IModelRegistry modelRegistry) : base(modelRegistry)
        {
        }

        public new IModelRegistry ModelRegistry => (IModelRegistry)base.ModelRegistry;

        public override ILocateableApiObject GetObject(IObjectInfo objectInfo, string version)
        {
            // An ObjectId that is not a Guid yields null instead of throwing.
            if(Guid.TryParse(objectInfo.ObjectId, out var id))
            {
                var classId = objectInfo.ClassId;
                classId = PreprocessClassId(classId, version);
                // A miss on the plain id is retried with "Data" appended, e.g. "Hole" and then
                // "HoleData".
                if(version == "1")
                {
                    return GetObject(classId, id) ??
                           GetObject(classId + "Data", id);
                }
                else
                {
                    return GetObject(classId, id);
                }
            }

            return null;
        }

        /// <summary>
        /// Only for version "1" and a dotted id, keeps the segment after the first dot and drops
        /// the rest: "A.B" gives "B", and "A.B.C" also gives "B".
        /// </summary>
        protected virtual string PreprocessClassId(string classId, string version)
        {
            if(version != "1")
                return classId;
            if(!classId.Contains("."))
                return classId;
            classId = classId.Split('.')[1];
            return classId;
        }

        private ILocateableApiObject GetObject(string classId, Guid id)
        {
            if (ClassIdToTypeIdMap.TryGetValue(classId, out var dataRunTimeClassId))
            {
                // An unknown class id gives null, and so does a found object that is not
                // ILocateableApiObject.
                return ModelRegistry.GetAbleToHaveIdObject(id, new[] { dataRunTimeClassId }) as ILocateableApiObject;
            }

            return null;
        }

        public override IObjectInfo GetObjectInfo(ILocateableApiObject @object)
        {
            // First throws when no entry has the object's TypeId; the casts require the object to
            // be both IModelObject and IAbleToHaveId.
            return new ObjectInfo{ ClassId = ClassIdToTypeIdMap.First(pair => pair.Value.TypeId == ((IModelObject)@object).Data.TypeId).Key, ObjectId = ((IAbleToHaveId)@object).Id.ToString()};
        }
    }
}

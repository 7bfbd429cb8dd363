namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider
{
    /// <summary>
    /// Resolves object descriptions (class id and object id) to objects of a model registry and back.
    /// </summary>
    public abstract class ObjectInfoResolver
    {
        protected ObjectInfoResolver(object modelRegistry)
        {
            ModelRegistry = modelRegistry;
        }

        public object ModelRegistry { get; }

        public abstract ILocateableApiObject GetObject(IObjectInfo objectInfo, string version);

        public abstract IObjectInfo GetObjectInfo(ILocateableApiObject @object);
    }

    /// <summary>Plain object description.</summary>
    public class ObjectInfo : IObjectInfo
    {
        public string ClassId { get; set; }

        public string ObjectId { get; set; }
    }

    /// <summary>Something a location producer resolves a location to, e.g. a tree node.</summary>
    public interface ILocationableObjectHolder
    {
    }
}

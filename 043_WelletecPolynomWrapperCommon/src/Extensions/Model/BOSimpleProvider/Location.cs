using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider
{
    /// <summary>
    /// Where an object stands in one producer's tree: the producer type and the objects on the way,
    /// the located object first.
    /// </summary>
    public class Location
    {
        private readonly List<ILocateableApiObject> _content;

        public Location(Type locationProducer, params ILocateableApiObject[] content)
        {
            LocationProducer = locationProducer;
            _content = content.ToList();
            TargetObject = BaseObject;
        }

        /// <summary>
        /// A location read back from the text <see cref="ToString"/> writes ("id/…/id", the
        /// located object last); its objects are found through the registry by their ids.
        /// </summary>
        public Location(string location, IModelRegistry registry)
        {
            var objects = location.Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(id => registry.GetAbleToHaveIdObject(Guid.Parse(id), IAbleToHaveIdDataProxy.RunTimeInterface().Implementors))
                .ToList();
            TargetObject = objects.LastOrDefault();
            objects.Reverse();
            _content = objects.OfType<ILocateableApiObject>().ToList();
        }

        public Type LocationProducer { get; }

        /// <summary>
        /// The located object (the last id of the text the location was read from).
        /// </summary>
        public IAbleToHaveId TargetObject { get; }

        public IReadOnlyList<ILocateableApiObject> Content => _content;

        public ILocateableApiObject BaseObject => _content.FirstOrDefault();

        public bool IsEmpty => _content.Count == 0;

        /// <summary>
        /// The first object on the way that is of the given type, or null.
        /// </summary>
        public ILocateableApiObject this[Type type] => _content.FirstOrDefault(type.IsInstanceOfType);

        public void AddContent(ILocateableApiObject item) => _content.Add(item);

        /// <summary>
        /// The holders' display values joined with the delimiter.
        /// </summary>
        public static string GetPath(ILocationProducer producer, IEnumerable<ILocationableObjectHolder> holders, string delimiter) =>
            string.Join(delimiter, holders.Select(producer.GetDisplayValue));

        /// <summary>
        /// The located object's path: the ids from the outermost object down to it.
        /// </summary>
        public override string ToString() =>
            string.Join("/", _content.Where(t => t != null).Reverse().Select(t => t.Id));
    }

    /// <summary>
    /// Where a locateable object can be shown: its default location and the other possible ones.
    /// </summary>
    public abstract class LocationableObjectInfo
    {
        protected LocationableObjectInfo(ILocateableApiObject locateableApiObject)
        {
            LocateableApiObject = locateableApiObject;
        }

        public ILocateableApiObject LocateableApiObject { get; }

        public abstract Location DefaultLocation { get; }

        public virtual IEnumerable<Type> GetLocationProducers() => [DefaultLocation.LocationProducer];

        public virtual IEnumerable<Location> GetPossibleLocations(Type locationProducer) =>
            DefaultLocation.LocationProducer == locationProducer ? [DefaultLocation] : [];
    }

    /// <summary>
    /// Gives a locateable object its default location as text.
    /// </summary>
    public class LocateableApiObjectBehavior : ILocateableApiObjectBehavior
    {
        private readonly ILocateableApiObject _locateableApiObject;
        private readonly ICommonModelRegistry _registry;

        public LocateableApiObjectBehavior(ILocateableApiObject locateableApiObject, ICommonModelRegistry registry)
        {
            _locateableApiObject = locateableApiObject;
            _registry = registry;
        }

        public string GetDefaultLocation() => _locateableApiObject.LocationableObjectInfo?.DefaultLocation?.ToString();
    }
}

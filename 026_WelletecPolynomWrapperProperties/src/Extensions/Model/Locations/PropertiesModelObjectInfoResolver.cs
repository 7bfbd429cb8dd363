using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Locations
{
    /// <summary>
    /// Резолвер, обслуживающий модель ПОМ.ИО.
    /// Добавляет возможность версионо-независимой обработки class_id объектов.
    /// Используется при работе с данными двумя и более версий платформы.
    /// </summary>
    public class PropertiesModelObjectInfoResolver : CoreObjectInfoResolver
    {
        public PropertiesModelObjectInfoResolver(IModelRegistry modelRegistry) : base(modelRegistry)
        {
        }

        /// <summary>
        /// The base result is mapped when the version and class id are both found; otherwise it is
        /// returned unchanged.
        /// </summary>
        protected override string PreprocessClassId(string classId, string version)
        {
            var originalClassId = base.PreprocessClassId(classId, version);

            var preprocessedClassId = originalClassId;
            // An unknown version or class id is not an error, since current data needs no mapping.
            if (ClassIdByLocationVersionMapper.Map.TryGetValue(version, out var map) &&
                map.TryGetValue(originalClassId, out var result))
            {
                preprocessedClassId = result;
            }

            return preprocessedClassId;
        }
    }
}

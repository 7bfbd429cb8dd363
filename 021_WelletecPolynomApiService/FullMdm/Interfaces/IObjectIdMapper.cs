using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using ApiObjectIdentifier = Welletec.Polynom.Api.ApiObjectIdentifier;
using ObjectType = Welletec.Polynom.Api.ObjectType;

namespace Welletec.Polynom.Wrapper.FullMdm.Interfaces
{
    /// <summary>
    /// Converts between engine identifiers (class id and object id of a wrapper object) and API
    /// identifiers (API object type and object id).
    /// </summary>
    public interface IObjectIdMapper
    {
        /// <summary>
        /// The API identifier of an in-process API object, of a wrapper object or of any other
        /// object the API shows; an object without an engine identifier gets one on first use.
        /// </summary>
        ApiObjectIdentifier GetFullMdmApiObjectIdentifier(object obj);

        /// <summary>
        /// The API identifier of an object with an engine identifier.
        /// </summary>
        ApiObjectIdentifier GetApiIdentifier(IIdentificable identificable);

        /// <summary>
        /// The engine identifier an API identifier stands for.
        /// </summary>
        CoreObjectIdentifier ToCoreIdentifier(ApiObjectIdentifier apiObjectIdentifier);

        /// <summary>
        /// The API identifier an engine identifier stands for.
        /// </summary>
        ApiObjectIdentifier ToFullMdmApiObjectIdentifier(CoreObjectIdentifier coreObjectIdentifier);

        /// <summary>
        /// The model class id of the API object type, if the type has one.
        /// </summary>
        bool TryGetShortClassId(ObjectType objectType, out short classId);

        /// <summary>True when the engine class of that number has an API object type.</summary>
        bool IsMapped(short typeId);
    }
}

/*
 * Builds identifiers from other identifiers: each method reads the object id and object type,
 * casts the type to int and passes both to ApiObjectIdentifier.Create. Both aliases name the same
 * ApiObjectIdentifier type, so the two methods differ only in which alias their signatures use.
 */
using Welletec.Polynom.Api;
using ApiObjectIdentifier = Welletec.Polynom.Api.ApiObjectIdentifier;
using FullMdmApiObjectIdentifier = Welletec.Polynom.Api.ApiObjectIdentifier;

namespace Welletec.Polynom.Api.Service.Internal
{
    /// <summary>
    /// Представляет механизм конвертации <see cref="ApiObjectIdentifier"/>.
    /// </summary>
    internal sealed class ApiObjectIdentifierConverter : IApiObjectIdentifierConverter
    {
        public FullMdmApiObjectIdentifier CreateFullMdmApiObjectIdentifier(ApiObjectIdentifier apiObjectIdentifier)
        {
            return FullMdmApiObjectIdentifier.Create(apiObjectIdentifier.ObjectId, (int)apiObjectIdentifier.ObjectType);
        }

        public ApiObjectIdentifier CreateApiObjectIdentifier(FullMdmApiObjectIdentifier fullMdmApiObjectIdentifier)
        {
            return ApiObjectIdentifier.Create(fullMdmApiObjectIdentifier.ObjectId, (int)fullMdmApiObjectIdentifier.ObjectType);
        }
    }
}

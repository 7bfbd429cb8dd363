/*
 * Converts identifiers both ways between the unqualified ApiObjectIdentifier resolved here and the
 * explicitly qualified Welletec.Polynom.Api.ApiObjectIdentifier.
 */
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Internal
{
	internal interface IApiObjectIdentifierConverter
	{
		ApiObjectIdentifier CreateApiObjectIdentifier(Welletec.Polynom.Api.ApiObjectIdentifier fullMdmApiObjectIdentifier);
		Welletec.Polynom.Api.ApiObjectIdentifier CreateFullMdmApiObjectIdentifier(ApiObjectIdentifier apiObjectIdentifier);
	}
}

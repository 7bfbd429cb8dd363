/*
 * Wraps an IApiEntity and exposes its ObjectData only when it is an ApiEntity, and null otherwise.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Clients
{
	internal class StrongApiEntity
	{
		public StrongApiEntity(IApiEntity apiEntity)
		{
			ApiEntity = apiEntity;
		}

		public IApiEntity ApiEntity { get; }

		public ApiObjectData ObjectData => (ApiEntity as ApiEntity)?.ObjectData;
	}
}

/*
 * Exposes security operations over HTTP POST: reading roles and the rights attached to catalogs
 * and groups, and adding, editing or removing catalog rights, rights and concept security. Every
 * action follows the same two steps. It awaits GetApi from the base class with the request's
 * cancellation token, then calls one method on the security data service reached through that
 * object, passing request fields through with no checks of its own. Reads wrap the service result
 * in a JsonResult, while writes return an empty 200 OK once the service call completes, so a
 * failure reaches the caller only as an exception from GetApi or the service.
 */
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// The class-level attribute covers every action below; SsoController in the same namespace
    /// carries no such attribute.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class SecurityController : WebApiControllerBase
    {
        /// <summary>
        /// Both dependencies go straight to WebApiControllerBase, and the controller keeps no
        /// fields of its own, so each request works only through what GetApi returns.
        /// </summary>
        public SecurityController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
            : base(authorizationService, services) { }

        [HttpPost("GetRolesByReference")]
        public async Task<ActionResult<List<IRole>>> GetRolesByReference(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // GetApi must be awaited first because the security data service is reached only
            // through the object it returns; the same token is handed to both steps.
            var api = await GetApi(cancellationToken);
            // The whole request object goes to GetRolesAsync, unlike the write actions below,
            // which unpack individual fields.
            var result = await api.GetSecurityDataService().GetRolesAsync(request, cancellationToken);

            // JsonResult serializes the value itself and skips content negotiation, so the reply
            // is JSON whatever the client's Accept header asks for.
            return new JsonResult(result);
        }

        [HttpPost("GetCatalogRights")]
        public async Task<ActionResult<List<IStructureRight>>> GetCatalogRights(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Catalog rights and group rights come from separate service methods, and
            // GetGroupRights below returns a single IGroupSecurity rather than a list.
            var result = await api.GetSecurityDataService().GetCatalogSecurityRights(request, cancellationToken);

            return new JsonResult(result);
        }

        [HttpPost("GetGroupRights")]
        public async Task<ActionResult<IGroupSecurity>> GetGroupRights(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetSecurityDataService().GetGroupSecurityRights(request, cancellationToken);

            return new JsonResult(result);
        }

        [HttpPost("AddRightCatalog")]
        public async Task<ActionResult> AddRightCatalog(IAddRightRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // AddRightCatalog and AddRight take the same request type and the same two fields;
            // they differ only in which service method receives them.
            await api.GetSecurityDataService().AddCatalogRight(request.StructureItem, request.AccessSubject, cancellationToken);

            // Ok() carries no body, so the completion of the service call is the only sign of
            // success.
            return Ok();
        }

        [HttpPost("AddRight")]
        public async Task<ActionResult> AddRight(IAddRightRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetSecurityDataService().AddRight(request.StructureItem, request.AccessSubject, cancellationToken);

            return Ok();
        }

        [HttpPost("AddConcept")]
        public async Task<ActionResult<IConcept>> AddConcept(IGroupConceptsEditRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // AddConcept is the only write here that returns data, and it is serialized the same
            // way as the reads.
            var result = await api.GetSecurityDataService().AddSecurityForConcept(request.GroupIdentifier, request.ConceptId, cancellationToken);

            return new JsonResult(result);
        }

        [HttpPost("UpdateCatalogRightSettings")]
        public async Task<ActionResult> UpdateCatalogRightSettings(ICatalogRightSettingsRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Each of the three update actions passes a target identifier and the new right to its
            // own Edit method; the concept variant also needs ConceptId to pick the concept within
            // the group.
            await api.GetSecurityDataService().EditCatalogRightSettings(request.CatalogIdentifier, request.Right, cancellationToken);

            return Ok();
        }

        [HttpPost("UpdateGroupRightSettings")]
        public async Task<ActionResult> UpdateGroupRightSettings(IGroupRightSettingsRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetSecurityDataService().EditGroupRightSettings(request.GroupIdentifier, request.StructureRight, cancellationToken);

            return Ok();
        }

        [HttpPost("UpdateConceptRightSettings")]
        public async Task<ActionResult> UpdateConceptRightSettings(IConceptRightSettingsRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetSecurityDataService().EditConceptRightSettings(request.GroupIdentifier, request.ConceptId, request.Right, cancellationToken);

            return Ok();
        }

        [HttpPost("RemoveRightCatalog")]
        public async Task<ActionResult> RemoveRightCatalog(IRemoveRightRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // This mirrors AddRightCatalog, with the same fields going to the catalog-specific
            // remove method.
            await api.GetSecurityDataService().RemoveCatalogRight(request.StructureItem, request.AccessSubject, cancellationToken);

            return Ok();
        }

        [HttpPost("RemoveRight")]
        public async Task<ActionResult> RemoveRight(IRemoveRightRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetSecurityDataService().RemoveRight(request.StructureItem, request.AccessSubject, cancellationToken);

            return Ok();
        }

        [HttpPost("RemoveConcept")]
        public async Task<ActionResult> RemoveConcept(IGroupConceptsEditRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Removal uses the same request type as AddConcept, so GroupIdentifier and ConceptId
            // name the entry the same way in both actions.
            await api.GetSecurityDataService().RemoveSecurityForConcept(request.GroupIdentifier, request.ConceptId, cancellationToken);

            return Ok();
        }
    }
}

/*
 * Profile request that also carries an uploaded file, which may be absent.
 */
using Microsoft.AspNetCore.Http;

namespace Welletec.Common.Web.DataModels;

public record ProfilesImportRequestDto : ProfilesRequestDto
{
    public IFormFile? Data { get; set; }
}

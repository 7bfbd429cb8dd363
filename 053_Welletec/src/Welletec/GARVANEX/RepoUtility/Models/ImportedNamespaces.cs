// Namespaces that MemoryData, RepositoryManager and UploadFileManager import and from which they use
// no type that is missing: declared here so that the imports resolve.
namespace Welletec.GARVANEX.Common.EntityModels { }
namespace Welletec.GARVANEX.RepoUtility.Models.RepoServiceModel { }

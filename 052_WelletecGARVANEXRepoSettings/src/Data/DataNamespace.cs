// The namespace Welletec.GARVANEX.Data that the settings files import: none of the types they use
// is missing, so it holds nothing yet.
namespace Welletec.GARVANEX.Data { }

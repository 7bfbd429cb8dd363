using AutoMapper;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// Maps to the response models the data services return (Welletec.Polynom.Web.Api.Data.Models),
    /// one piece per area.
    /// </summary>
    public partial class AutoMappingProfile
    {
        private void ModelMaps()
        {
            CommonModelMaps();
            ClassificationModelMaps();
            DocumentModelMaps();
            PropertyModelMaps();
            ConceptModelMaps();
            TicketModelMaps();
            TreeModelMaps();
            SecurityModelMaps();
        }

        partial void CommonModelMaps();
        partial void ClassificationModelMaps();
        partial void DocumentModelMaps();
        partial void PropertyModelMaps();
        partial void ConceptModelMaps();
        partial void TicketModelMaps();
        partial void TreeModelMaps();
        partial void SecurityModelMaps();
    }
}

namespace Welletec.GARVANEX.RepoUtility.Models
{
    /// <summary>
    /// Product codes of the GARVANEX installers (updater5, agent5, repotool5) that ReadRepository
    /// puts into lists of their own. The codes are not part of the repository, so the table is empty
    /// and every product stays in the msi list.
    /// </summary>
    public static class ProductCodes
    {
        private static readonly Dictionary<Guid, string> GARVANEXProducts = new();

        public static bool IsGARVANEXProduct(this Guid productCode) => GARVANEXProducts.ContainsKey(productCode);

        public static string GARVANEXProductType(this Guid productCode) => GARVANEXProducts.GetValueOrDefault(productCode, string.Empty);
    }
}

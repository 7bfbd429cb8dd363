using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="IContract"/>
public class Contract : ContractBase, IContract
{
    /// <inheritdoc cref="IContract.ContractPropertySources"/>
    public List<IContractPropertySource> ContractPropertySources { get; set; } = [];
}

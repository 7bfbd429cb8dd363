using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
    /// <summary>
    /// Define the <see cref="ContractPropertySource"/>
    /// </summary>
    public abstract partial class ContractPropertySource
    {
        /// <inheritdoc cref="IAbleToHaveIdData" />
        public Guid Id { get => Data.Id; set => Data.Id = value; }
    }
}

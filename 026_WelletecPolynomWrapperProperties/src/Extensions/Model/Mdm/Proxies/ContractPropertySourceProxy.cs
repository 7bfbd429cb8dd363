/*
 * Captures the user-facing settings of a contract property source so ChangeType can reapply them
 * after the source is rebound to a new definition. The constructor records the name flag, display
 * name, position and which of seven option flags are set. AssignTo writes them back.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm.Proxies
{
    internal class ContractPropertySourceProxy
    {
        private readonly List<ContractPropertySourceOptions> _enabledOptions = new List<ContractPropertySourceOptions>();

        internal ContractPropertySourceProxy(IContractPropertySource source)
        {
            Source = source;
            IsNameManuallySet = Source.IsNameManuallySet;
            DisplayName = Source.DisplayName;
            var options = Source.Options;
            GetIfEnabled(options, ContractPropertySourceOptions.DefaultIfEmpty);
            GetIfEnabled(options, ContractPropertySourceOptions.Dynamic);
            GetIfEnabled(options, ContractPropertySourceOptions.FullTextSearch);
            GetIfEnabled(options, ContractPropertySourceOptions.Hidden);
            GetIfEnabled(options, ContractPropertySourceOptions.Mandatory);
            GetIfEnabled(options, ContractPropertySourceOptions.Special);
            GetIfEnabled(options, ContractPropertySourceOptions.Unique);
            Position = Source.Position;
        }

        internal bool IsNameManuallySet { get; }

        internal string DisplayName { get; }

        internal int Position { get; }

        internal IContractPropertySource Source { get; }

        internal object CustomData { get; set; }

        /// <summary>
        /// Records an option only if it is set in the source's flags. Unrecorded options stay off
        /// in AssignTo.
        /// </summary>
        private void GetIfEnabled(ContractPropertySourceOptions options, ContractPropertySourceOptions option)
        {
            if (options.HasFlag(option))
            {
                _enabledOptions.Add(option);
            }
        }

        /// <summary>
        /// Применение сохраненных значений к новому экземпляру объекта.
        /// </summary>
        /// <param name="target">Целевой объект.</param>
        internal void AssignTo(IContractPropertySource target)
        {
            target.IsNameManuallySet = IsNameManuallySet;
            if (IsNameManuallySet)
            {
                target.SetDisplayName(DisplayName);
            }

            target.Position = Position;
            // Options are cleared first, so the target ends up with exactly the recorded flags,
            // set one at a time.
            target.Options = ContractPropertySourceOptions.None;
            foreach (var option in _enabledOptions)
            {
                target.SetOption(option, true);
            }

            // A default measure unit is kept only when the target's definition is a double
            // definition.
            if (!(target.GetPropDef() is IDoublePropertyDefinition))
            {
                target.DefaultMeasureUnit = null;
            }
        }
    }
}

/*
 * Represents a wrapper that links a containing contract property source to a nested one and can be
 * read as a formula target qualifier. Its own members, ContainingItem and NestedItem, go through
 * RequestData with the member descriptor alone, while the IFormulaTargetQualifier members also
 * pass the class descriptor. Every property is read-only, so SetValue is the only path in this
 * class that writes the fields. The two methods forward to ProxyClient.Execute with this object.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class NestedContractPropertySourceWrapper : ApiObject, INestedContractPropertySourceWrapper
    {
        private IContractPropertySource _containingItem;
        private IContractPropertySource _nestedItem;
        private bool _isLinked;
        private string _displayName;
        private IContract _contract;

        public NestedContractPropertySourceWrapper(ApiObjectMeta apiObjectMeta,
            int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Own-class members get no class descriptor, which matches the index-only Match used for
        /// them in SetValue.
        /// </summary>
        public IContractPropertySource ContainingItem => RequestData(Meta.NestedContractPropertySourceWrapper.ContainingItem, ref _containingItem);
        public IContractPropertySource NestedItem => RequestData(Meta.NestedContractPropertySourceWrapper.NestedItem, ref _nestedItem);

        /// <summary>
        /// Interface members are looked up together with the wrapper's class descriptor.
        /// </summary>
        public bool IsLinked => RequestData(Meta.NestedContractPropertySourceWrapper, Meta.IntfFormulaTargetQualifier.IsLinked, ref _isLinked);
        public string DisplayName => RequestData(Meta.NestedContractPropertySourceWrapper, Meta.IntfFormulaTargetQualifier.DisplayName, ref _displayName);
        public IContract Contract => RequestData(Meta.NestedContractPropertySourceWrapper, Meta.IntfFormulaTargetQualifier.Contract, ref _contract);

        /// <summary>
        /// Sends the formula appointer and then the formula to the remote operation, and returns
        /// the resulting IAppointedFormula.
        /// </summary>
        public IAppointedFormula AddAppointedFormula(IFormulaAppointer formulaAppointer, IFormula formula)
        {
            return ProxyClient.Execute<IAppointedFormula, INestedContractPropertySourceWrapper>(this,
                Meta.IntfFormulaTargetQualifier.AddAppointedFormulaByFormulaAppointerAndFormula,
                formulaAppointer,
                formula);
        }

        /// <summary>
        /// Looks up by appointer alone, with no formula argument.
        /// </summary>
        public IAppointedFormula GetAppointedFormula(IFormulaAppointer formulaAppointer)
        {
            return ProxyClient.Execute<IAppointedFormula, INestedContractPropertySourceWrapper>(this,
                Meta.IntfFormulaTargetQualifier.GetAppointedFormulaByFormulaAppointer,
                formulaAppointer);
        }

        /// <summary>
        /// Tries the base class first, then matches own members by index alone and interface
        /// members with the class descriptor. Returns false for any index outside both sets. Casts
        /// throw on a mismatched type, and a null value for IsLinked throws when unboxed.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // The empty body lets a true result from the base fall through to the final return
            // true.
            if (base.SetValue(index, value))
            {
            }
            else if (Meta.NestedContractPropertySourceWrapper.ContainingItem.Match(index))
            {
                _containingItem = (IContractPropertySource)value;
            }
            else if (Meta.NestedContractPropertySourceWrapper.NestedItem.Match(index))
            {
                _nestedItem = (IContractPropertySource)value;
            }
            else if (Meta.IntfFormulaTargetQualifier.IsLinked.Match(Meta.NestedContractPropertySourceWrapper, index))
            {
                _isLinked = (bool)value;
            }
            else if (Meta.IntfFormulaTargetQualifier.DisplayName.Match(Meta.NestedContractPropertySourceWrapper, index))
            {
                _displayName = (string)value;
            }
            else if (Meta.IntfFormulaTargetQualifier.Contract.Match(Meta.NestedContractPropertySourceWrapper, index))
            {
                _contract = (IContract)value;
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}

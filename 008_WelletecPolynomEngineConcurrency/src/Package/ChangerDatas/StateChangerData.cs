/*
 * Abstract base for whole-object changes such as create, modify and delete. It adds an integer
 * state code. The short constructor leaves TargetObj null. Only the target identifier is reported
 * as touched.
 */
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Tools.Extensions;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public abstract partial class StateChangerData : BaseChangerData
    {
        public readonly int State;

        protected StateChangerData(CoreObjectIdentifier target, int state, object targetObj) : base(target, targetObj)
        {
            State = state;
        }

        protected StateChangerData(CoreObjectIdentifier target, int state): base(target, null)
        {
            State = state;
        }

        public override IEnumerable<CoreObjectIdentifier> GetIdentifiers()
        {
            yield return Target;
        }
    }
}

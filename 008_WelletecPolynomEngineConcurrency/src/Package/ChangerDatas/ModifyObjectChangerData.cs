/*
 * Records a modification of an object along with its state code.
 */
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public class ModifyObjectChangerData : StateChangerData
    {
        public ModifyObjectChangerData(CoreObjectIdentifier target, int state, object targetObj) :
            base(target, state, targetObj)
        {
        }

        public ModifyObjectChangerData(CoreObjectIdentifier target, int state):
            base(target, state)
        {
        }

        /// <summary>
        /// The copy is built through the short constructor, so it has no target object.
        /// </summary>
        public override object Clone()
        {
            return new ModifyObjectChangerData(Target, State);
        }
    }
}

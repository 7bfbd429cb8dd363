/*
 * Records an object's creation along with its state code.
 */
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public class CreateObjectChangerData : StateChangerData
    {
        public CreateObjectChangerData(CoreObjectIdentifier target, int state, object targetObj) :
            base(target, state, targetObj)
        {
        }

        public CreateObjectChangerData(CoreObjectIdentifier target, int state):
            base(target, state)
        {
        }

        /// <summary>
        /// The copy is built through the short constructor, so it has no target object.
        /// </summary>
        public override object Clone()
        {
            return new CreateObjectChangerData(Target, State);
        }
    }
}

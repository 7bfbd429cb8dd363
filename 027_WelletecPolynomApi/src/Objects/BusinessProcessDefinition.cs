/*
 * Read-only business process definition object: start and finish event definitions are cached
 * fields filled through SetValue and read through RequestData, and the lane definitions form a
 * managed collection created on demand.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

internal class BusinessProcessDefinition: ApiObject, IBusinessProcessDefinition
{
    public BusinessProcessDefinition( ApiObjectMeta apiObjectMeta, int objectId ) : base( apiObjectMeta, objectId )
    {
    }

    private IStartEventDefinition _startEvent;
    public IStartEventDefinition StartEvent => RequestData(Meta.BusinessProcessDefinition.StartEvent, ref _startEvent);

    private IFinishEventDefinition _finishEvent;
    public IFinishEventDefinition FinishEvent => RequestData(Meta.BusinessProcessDefinition.FinishEvent, ref _finishEvent);

    private ManagedApiCollection _lanes;
    /// <summary>
    /// EnsureManagedCollection builds the lanes collection into _lanes; lanes have no SetValue
    /// branch.
    /// </summary>
    public IApiReadOnlyCollection<ILaneDefinition> Lanes => EnsureManagedCollection<ILaneDefinition>(Meta.BusinessProcessDefinition.Lanes, ref _lanes);

    protected override bool SetValue( byte index, object value )
    {
        // Base indexes are matched first; a value that is not the expected definition interface
        // throws InvalidCastException, and false means neither event index matched.
        if( base.SetValue( index, value ) ) return true;
        if(Meta.BusinessProcessDefinition.StartEvent.Match( index ))
        {
            _startEvent = (IStartEventDefinition) value;
            return true;
        }
        if(Meta.BusinessProcessDefinition.FinishEvent.Match( index ))
        {
            _finishEvent = (IFinishEventDefinition) value;
            return true;
        }
        return false;
    }
}

/*
 * Business process instance object exposing its context, start and finish events, current node and
 * a managed lanes collection. Only CurrentNode is writable: its setter goes through SendData, and
 * GetValue returns it wrapped by GetStrongApiEntity, while the other references are filled solely
 * by SetValue.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

internal class BusinessProcess: ApiObject, IBusinessProcess
{
    public BusinessProcess( ApiObjectMeta apiObjectMeta, int objectId ) : base( apiObjectMeta, objectId )
    {
    }

    private IBusinessProcessContext _context;
    public IBusinessProcessContext Context => RequestData(Meta.BusinessProcess.Context, ref _context);

    private IStartEvent _startEvent;
    public IStartEvent StartEvent => RequestData(Meta.BusinessProcess.StartEvent, ref _startEvent);

    private IFinishEvent _finishEvent;
    public IFinishEvent FinishEvent => RequestData(Meta.BusinessProcess.FinishEvent, ref _finishEvent);

    private IBusinessProcessItem _currentNode;
    public IBusinessProcessItem CurrentNode
    {
        get => RequestData( Meta.BusinessProcess.CurrentNode, ref _currentNode );
        set => SendData( Meta.BusinessProcess.CurrentNode, ref _currentNode, value );
    }

    private ManagedApiCollection _lanes;
    /// <summary>
    /// Lanes is built on demand by EnsureManagedCollection into _lanes and has no SetValue branch.
    /// </summary>
    public IApiReadOnlyCollection<ILane> Lanes => EnsureManagedCollection<ILane>(Meta.BusinessProcess.Lanes, ref _lanes);

    protected override bool SetValue( byte index, object value )
    {
        // Base indexes win; each matching index casts the value to the field's interface type, so
        // a value of another type throws InvalidCastException, while null is stored as null.
        if( base.SetValue( index, value ) ) return true;
        if(Meta.BusinessProcess.Context.Match( index ))
        {
            _context = (IBusinessProcessContext) value;
            return true;
        }
        if(Meta.BusinessProcess.StartEvent.Match( index ))
        {
            _startEvent = (IStartEvent) value;
            return true;
        }
        if(Meta.BusinessProcess.FinishEvent.Match( index ))
        {
            _finishEvent = (IFinishEvent) value;
            return true;
        }
        if(Meta.BusinessProcess.CurrentNode.Match( index ))
        {
            _currentNode = (IBusinessProcessItem) value;
            return true;
        }
        return false;
    }

    protected override bool GetValue( byte index, out object value )
    {
        if( base.GetValue( index, out value ) ) return true;
        if(Meta.BusinessProcess.CurrentNode.Match( index ))
        {
            // CurrentNode is the only index this override answers; the stored reference is passed
            // through GetStrongApiEntity before being returned.
            value = GetStrongApiEntity( _currentNode );
            return true;
        }
        return false;
    }
}

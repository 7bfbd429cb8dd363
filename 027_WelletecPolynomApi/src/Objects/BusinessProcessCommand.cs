/*
 * Business process command object with a name, icon code and comment-required flag, all read-only,
 * plus Execute, which sends the given comment to the proxy client under the ExecuteByComment
 * method descriptor.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

internal class BusinessProcessCommand: ApiObject, IBusinessProcessCommand
{
    public BusinessProcessCommand( ApiObjectMeta apiObjectMeta, int objectId ) : base( apiObjectMeta, objectId )
    {
    }

    private string _name;
    /// <summary>
    /// Name is declared on the shared IntfAbleToHaveName metadata, so both reading and matching
    /// pass this class's meta together with that member instead of a class-own descriptor.
    /// </summary>
    public string Name => RequestData( Meta.BusinessProcessCommand, Meta.IntfAbleToHaveName.Name, ref _name );

    private int _iconCode;
    public int IconCode => RequestData(Meta.BusinessProcessCommand.IconCode, ref _iconCode);

    private bool _isUserCommentNeeded;
    public bool IsUserCommentNeeded => RequestData(Meta.BusinessProcessCommand.IsUserCommentNeeded, ref _isUserCommentNeeded);

    public void Execute(string comment)
    {
        ProxyClient.Execute<IBusinessProcessCommand>(this, Meta.BusinessProcessCommand.ExecuteByComment, comment);
    }

    protected override bool SetValue( byte index, object value )
    {
        // Base-class indexes are handled first; false means none of the three command fields
        // matched.
        if( base.SetValue( index, value ) ) 
            return true;
        if( Meta.IntfAbleToHaveName.Name.Match( Meta.BusinessProcessCommand, index ) )
        {
            _name = (string)value;
            return true;
        }
        if(Meta.BusinessProcessCommand.IconCode.Match( index ))
        {
            _iconCode = (int) value;
            return true;
        }
        if(Meta.BusinessProcessCommand.IsUserCommentNeeded.Match( index ))
        {
            _isUserCommentNeeded = (bool) value;
            return true;
        }
        return false;
    }
}

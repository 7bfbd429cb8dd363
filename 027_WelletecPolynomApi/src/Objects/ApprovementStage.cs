/*
 * Models an approvement stage with a changeable name, an owned security-elements container and a
 * read-only flag, and lets the stage delete itself. Name and Container come from shared interface
 * metadata, so reads, writes and index matches pass Meta.ApprovementStage along with the interface
 * member to resolve it for this type. IsReadOnly uses the stage's own metadata.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects;

internal class ApprovementStage : ApiObject, IApprovementStage
{
    public ApprovementStage(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
    {
    }

    public String Name
    {
        get => RequestData(Meta.ApprovementStage, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
        set => SendData(Meta.ApprovementStage, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
    }

    public IAccountableSecurityElementsContainer Container
    {
        // There is only a getter: the container arrives through SetValue and cannot be replaced
        // from here.
        get => RequestData(Meta.ApprovementStage, Meta.IntfAccountableSecurityElementsContainerOwner.Container, ref _container);
    }

    public Boolean IsReadOnly
    {
        get => RequestData(Meta.ApprovementStage.IsReadOnly, ref _isReadOnly);
    }

    public void Delete()
    {
        DeleteThis();
    }

    protected override Boolean SetValue(Byte index, Object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ApprovementStage, index))
        {
            _name = (String)value;
            return true;
        }

        if (Meta.IntfAccountableSecurityElementsContainerOwner.Container.Match(Meta.ApprovementStage, index))
        {
            _container = (IAccountableSecurityElementsContainer)value;
            return true;
        }

        if (Meta.ApprovementStage.IsReadOnly.Match(index))
        {
            _isReadOnly = (Boolean)value;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the name is reported back. The container and the read-only flag have no entry, so their
    /// indices fall through to false.
    /// </summary>
    protected override Boolean GetValue(Byte index, out Object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ApprovementStage, index))
        {
            value = _name;
            return true;
        }

        return false;
    }

    private String _name;
    private IAccountableSecurityElementsContainer _container;
    private Boolean _isReadOnly;
}

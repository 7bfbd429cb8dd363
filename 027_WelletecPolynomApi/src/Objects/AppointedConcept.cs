/*
 * Represents a concept appointed to an appointer. It has mandatory, inheritable, disabled and
 * position settings that can be changed, plus read-only links to the concept and the appointer and
 * a predefined flag. Each property reads through RequestData, and the writable ones write through
 * SendData, both sharing one private field. SetValue fills all seven fields by metadata index, but
 * GetValue answers only for the four writable settings. Overlap lookups against another appointer
 * are delegated to ProxyClient.Execute.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects;

internal class AppointedConcept : ApiObject, IAppointedConcept
{
    public AppointedConcept(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
    {
    }

    public Boolean IsMandatory
    {
        get => RequestData(Meta.AppointedConcept.IsMandatory, ref _isMandatory);
        set => SendData(Meta.AppointedConcept.IsMandatory, ref _isMandatory, value);
    }

    public Boolean IsInheritable
    {
        get => RequestData(Meta.AppointedConcept.IsInheritable, ref _isInheritable);
        set => SendData(Meta.AppointedConcept.IsInheritable, ref _isInheritable, value);
    }

    /// <summary>
    /// Position is the only Int32 setting. SetValue unboxes it as Int32, so a value boxed as any
    /// other numeric type, such as a boxed Int64 of 3, throws InvalidCastException.
    /// </summary>
    public Int32 Position
    {
        get => RequestData(Meta.AppointedConcept.Position, ref _position);
        set => SendData(Meta.AppointedConcept.Position, ref _position, value);
    }

    public Boolean IsDisabled
    {
        get => RequestData(Meta.AppointedConcept.IsDisabled, ref _isDisabled);
        set => SendData(Meta.AppointedConcept.IsDisabled, ref _isDisabled, value);
    }

    public Boolean IsPredefined
    {
        get => RequestData(Meta.AppointedConcept.IsPredefined, ref _isPredefined);
    }

    public IConcept Concept
    {
        get => RequestData(Meta.AppointedConcept.Concept, ref _concept);
    }

    public IConceptAppointer ConceptAppointer
    {
        get => RequestData(Meta.AppointedConcept.ConceptAppointer, ref _conceptAppointer);
    }

    /// <summary>
    /// The other appointer is the only argument. The result comes back typed as
    /// IOverlappedAppointedConcept with no further processing here.
    /// </summary>
    public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IConceptAppointer conceptAppointer) => ProxyClient.Execute<IOverlappedAppointedConcept, IAppointedConcept>(
            this, Meta.AppointedConcept.GetOverlappedAppointedConceptByConceptAppointer, conceptAppointer);

    /// <summary>
    /// Tries the base class first, then checks the seven indices in turn. The first match stores
    /// the value and stops, and an unknown index yields false.
    /// </summary>
    protected override Boolean SetValue(Byte index, Object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.AppointedConcept.IsMandatory.Match(index))
        {
            _isMandatory = (Boolean)value;
            return true;
        }

        if (Meta.AppointedConcept.IsInheritable.Match(index))
        {
            _isInheritable = (Boolean)value;
            return true;
        }

        if (Meta.AppointedConcept.Position.Match(index))
        {
            _position = (Int32)value;
            return true;
        }

        if (Meta.AppointedConcept.IsDisabled.Match(index))
        {
            _isDisabled = (Boolean)value;
            return true;
        }

        // These three are read-only on the public surface but are still written here, which is how
        // incoming data reaches their fields.
        if (Meta.AppointedConcept.IsPredefined.Match(index))
        {
            _isPredefined = (Boolean)value;
            return true;
        }

        if (Meta.AppointedConcept.Concept.Match(index))
        {
            _concept = (IConcept)value;
            return true;
        }

        if (Meta.AppointedConcept.ConceptAppointer.Match(index))
        {
            _conceptAppointer = (IConceptAppointer)value;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Follows the same order as SetValue for the shared fields, boxing the Boolean and Int32
    /// fields into value.
    /// </summary>
    protected override Boolean GetValue(Byte index, out Object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.AppointedConcept.IsMandatory.Match(index))
        {
            value = _isMandatory;
            return true;
        }

        if (Meta.AppointedConcept.IsInheritable.Match(index))
        {
            value = _isInheritable;
            return true;
        }

        if (Meta.AppointedConcept.Position.Match(index))
        {
            value = _position;
            return true;
        }

        if (Meta.AppointedConcept.IsDisabled.Match(index))
        {
            value = _isDisabled;
            return true;
        }

        return false;
    }

    private Boolean _isMandatory;
    private Boolean _isInheritable;
    private Int32 _position;
    private Boolean _isDisabled;
    private Boolean _isPredefined;
    private IConcept _concept;
    private IConceptAppointer _conceptAppointer;
}

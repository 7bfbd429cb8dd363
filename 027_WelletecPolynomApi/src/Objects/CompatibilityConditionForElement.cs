using System.Collections.Concurrent;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// This is a compatibility condition bound to an element. The element is the only member here that
/// is writable, so it is also the only one this class serialises through GetValue.
/// </summary>
internal class CompatibilityConditionForElement : CompatibilityCondition, ICompatibilityConditionForElement
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="CompatibilityConditionForElement" /> class.
    /// </summary>
    /// <param name="apiObjectMeta">Reference to the meta.</param>
    /// <param name="objectId">The object id.</param>
    public CompatibilityConditionForElement(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    #region ICompatibilityConditionForElement Members

    /// <summary>
    ///     Класс для которого устанавливается критерий совместимости.
    ///     <note type="note">Свойство имеет право read и write.</note>
    /// </summary>
    public IElement? Element
    {
        // Reading the element asks the server only while the cache is empty, and after that it
        // returns the cached reference.
        get => RequestData(Meta.CompatibilityConditionForElement.Element, ref _element);
        // The new value is sent to the server through SendData together with the cached field.
        set => SendData(Meta.CompatibilityConditionForElement.Element, ref _element, value);
    }

    /// <summary>
    ///     Set the value.
    /// </summary>
    /// <param name="index">Index of member in meta.</param>
    /// <param name="value">The value.</param>
    /// <returns>True if found member.</returns>
    protected override bool SetValue(byte index, object value)
    {
        // Subclass members are resolved only after the base chain has declined the index.
        if (base.SetValue(index, value))
            return true;
        
        if (Meta.CompatibilityConditionForElement.Element.Match(index))
        {
            _element = (IElement)(value);
            return true;
        }
        
        return false;
    }

    /// <summary>
    ///     Get the value.
    /// </summary>
    /// <param name="index">Index of member in meta.</param>
    /// <param name="value">The value.</param>
    /// <returns>True if found member.</returns>
    protected override bool GetValue(byte index, out object value)
    {
        // Outgoing values are also resolved through the base class first, so the element is
        // serialised only for its own index.
        if (base.GetValue(index, out value))
            return true;
        
        if (Meta.CompatibilityConditionForElement.Element.Match(index))
        {
            // The cached reference is converted by GetStrongApiEntity before it is sent. The
            // null-forgiving operator hides an unset element, so a null may still be passed on.
            value = GetStrongApiEntity(_element)!;
            return true;
        }
        return false;
    }
    #endregion

    #region Private Fields

    private IElement? _element;

    #endregion
}

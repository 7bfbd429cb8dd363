/*
 * Models a simple search condition. Its property value, integer operation and options can be both
 * read and written. The contract, property definition, link definition end and target qualifier
 * can only be read. Value assignment and definition lookup go to the server through ProxyClient,
 * using the single-value-owner interface metadata rather than this class's own. SetValue accepts
 * all seven fields by meta index, while GetValue returns only the three writable ones.
 */
namespace Welletec.Polynom.Api.Objects;

using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

internal class SimpleCondition : Condition, ISimpleCondition
{
    private IPropertyValue _value;
    private int _operation;
    private int _options;
    private IContract _contract;
    private IPropertyDefinition _definition;
    private ILinkDefinitionEnd _linkDefinitionEnd;
    private ISearchConditionTargetQualifier _searchConditionTargetQualifier;

    public SimpleCondition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    public IPropertyValue Value
    {
        get => RequestData(Meta.SimpleCondition.Value, ref _value);
        set => SendData(Meta.SimpleCondition.Value, ref _value, value);
    }

    public int Operation
    {
        get => RequestData(Meta.SimpleCondition.Operation, ref _operation);
        set => SendData(Meta.SimpleCondition.Operation, ref _operation, value);
    }

    public int Options
    {
        get => RequestData(Meta.SimpleCondition.Options, ref _options);
        set => SendData(Meta.SimpleCondition.Options, ref _options, value);
    }

    public IContract Contract => RequestData(Meta.SimpleCondition.Contract, ref _contract);
    public IPropertyDefinition Definition => RequestData(Meta.SimpleCondition.Definition, ref _definition);
    public ILinkDefinitionEnd LinkDefinitionEnd => RequestData(Meta.SimpleCondition.LinkDefinitionEnd, ref _linkDefinitionEnd);
    public ISearchConditionTargetQualifier SearchConditionTargetQualifier => RequestData(Meta.SimpleCondition.SearchConditionTargetQualifier, ref _searchConditionTargetQualifier);

    public IPropertyValue AssignPropertyValue(IPropertyValueData data)
    {
        // The data is first converted with PropertyValue.GetApiPropValueDataSerialize. The caller
        // gets the value object the server returns, and this call does not write the Value field
        // itself.
        return ProxyClient.Execute<IPropertyValue, ISimpleCondition>(this, Meta.IntfSinglePropertyValueOwner.AssignPropertyValueByData, [PropertyValue.GetApiPropValueDataSerialize(data)])!;
    }

    public IPropertyDefinition GetPropertyDefinition()
    {
        // Asks the server on every call with no arguments, unlike the Definition property, which
        // goes through RequestData and its backing field.
        return ProxyClient.Execute<IPropertyDefinition, ISimpleCondition>(this, Meta.IntfSinglePropertyValueOwner.GetPropertyDefinition, [])!;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.SimpleCondition.Value.Match(index))
        {
            _value = (IPropertyValue)value;
        }
        else if (Meta.SimpleCondition.Operation.Match(index))
        {
            // Operation and Options are raw ints, and unboxing throws if the incoming value is
            // null or not a boxed int.
            _operation = (int)value;
        }
        else if (Meta.SimpleCondition.Options.Match(index))
        {
            _options = (int)value;
        }
        else if (Meta.SimpleCondition.Contract.Match(index))
        {
            _contract = (IContract)value;
        }
        else if (Meta.SimpleCondition.Definition.Match(index))
        {
            _definition = (IPropertyDefinition)value;
        }
        else if (Meta.SimpleCondition.LinkDefinitionEnd.Match(index))
        {
            _linkDefinitionEnd = (ILinkDefinitionEnd)value;
        }
        else if (Meta.SimpleCondition.SearchConditionTargetQualifier.Match(index))
        {
            _searchConditionTargetQualifier = (ISearchConditionTargetQualifier)value;
        }
        else
        {
            return false;
        }

        return true;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.SimpleCondition.Value.Match(index))
        {
            // Value is passed through GetStrongApiEntity instead of being returned directly like
            // the two ints below.
            value = GetStrongApiEntity(_value);
        }
        else if (Meta.SimpleCondition.Operation.Match(index))
        {
            value = _operation;
        }
        else if (Meta.SimpleCondition.Options.Match(index))
        {
            value = _options;
        }
        else
        {
            // Contract, Definition, LinkDefinitionEnd and SearchConditionTargetQualifier are not
            // handled here, so reads of those indexes return false from this class.
            return false;
        }

        return true;
    }
}

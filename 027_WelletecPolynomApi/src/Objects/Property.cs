/*
 * Represents a property object whose data members are all read through RequestData, which gets the
 * matching Meta.Meta.Property key and a reference to the member's backing field. SetValue is the
 * write side: it stores an incoming value into the field whose meta key matches a byte index, but
 * only after the base class declines that index. AssignPropertyValue and Evaluate do no local
 * work; one forwards to the definition, the other to ProxyClient.Execute.
 */
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
  internal class Property : ApiObject, IProperty
  {
    /// <summary>
    /// Backing fields, one per member property below; each is passed by reference to RequestData
    /// and is also written directly by SetValue when its meta index matches.
    /// </summary>
    System.Guid _id;
    IPropertyOwner _owner;
    string _displayName;
    IContract _contract;
    IPropertyDefinition _definition;
    ILinkedPropertyInfo _linkedPropertyInfo;
    IPropertyValue _value;
    bool _isOwn;
    bool _isLinked;
    IContractPropertySource _contractPropertySource;
    IPropertyQualifier _qualifier;
    IEvaluationPropertyInfo _evaluationPropertyInfo;

    /// <summary>
    /// Passes the meta description and object id to the base class unchanged.
    /// </summary>
    public Property(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    #region member properties
    /// <inheritdoc />
    public System.Guid Id => RequestData<System.Guid>(Meta.Meta.Property.Id, ref _id);

    /// <inheritdoc />
    public IPropertyOwner Owner => RequestData<IPropertyOwner>(Meta.Meta.Property.Owner, ref _owner);

    /// <inheritdoc />
    public string DisplayName => RequestData<string>(Meta.Meta.Property.DisplayName, ref _displayName);

    /// <inheritdoc />
    public IContract Contract => RequestData<IContract>(Meta.Meta.Property.Contract, ref _contract);

    /// <inheritdoc />
    public IPropertyDefinition Definition => RequestData<IPropertyDefinition>(Meta.Meta.Property.Definition, ref _definition);

    /// <inheritdoc />
    public ILinkedPropertyInfo LinkedPropertyInfo => RequestData<ILinkedPropertyInfo>(Meta.Meta.Property.LinkedPropertyInfo, ref _linkedPropertyInfo);

    /// <inheritdoc />
    public IPropertyValue Value => RequestData<IPropertyValue>(Meta.Meta.Property.Value, ref _value);

    /// <inheritdoc />
    public bool IsOwn => RequestData<bool>(Meta.Meta.Property.IsOwn, ref _isOwn);

    /// <inheritdoc />
    public bool IsLinked => RequestData<bool>(Meta.Meta.Property.IsLinked, ref _isLinked);

    /// <inheritdoc />
    public IContractPropertySource ContractPropertySource => RequestData<IContractPropertySource>(Meta.Meta.Property.ContractPropertySource, ref _contractPropertySource);

    /// <inheritdoc />
    public IPropertyQualifier Qualifier => RequestData<IPropertyQualifier>(Meta.Meta.Property.Qualifier, ref _qualifier);

    /// <inheritdoc />
    public IEvaluationPropertyInfo EvaluationPropertyInfo => RequestData<IEvaluationPropertyInfo>(Meta.Meta.Property.EvaluationPropertyInfo, ref _evaluationPropertyInfo);
    #endregion

    #region member functions
    /// <inheritdoc />
    public IPropertyValue AssignPropertyValue(IPropertyValueData data)
    {
      // Reads Definition, Owner and Contract through their RequestData-backed getters and returns
      // whatever the definition's AssignPropertyValue produces, with data passed on unchanged.
      return Definition.AssignPropertyValue(Owner, Contract, data);
    }

    /// <inheritdoc />
    public void Evaluate()
    {
      // Sends this object and the Evaluate meta member to the proxy client; no field here is
      // changed by this call.
      ProxyClient.Execute<IProperty>(this, Meta.Meta.Property.Evaluate);
    }
    #endregion

    /// <summary>
    /// Returns true when the index was handled, either by the base class or by one of the twelve
    /// members below, and false when it belongs to none of them.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
      // The base class is checked first, so an index it claims is never stored into a field of
      // this class.
      if (base.SetValue(index, value))
      {
        return true;
      }
      else if (Meta.Meta.Property.Id.Match(index))
      {
        // Unboxing casts: a null or differently typed value throws here, and the same holds for
        // the bool fields.
        _id = (System.Guid)value;
        return true;
      }
      else if (Meta.Meta.Property.Owner.Match(index))
      {
        // Reference-type casts accept null, which then replaces the field's earlier value.
        _owner = (IPropertyOwner)value;
        return true;
      }
      else if (Meta.Meta.Property.DisplayName.Match(index))
      {
        _displayName = (string)value;
        return true;
      }
      else if (Meta.Meta.Property.Contract.Match(index))
      {
        _contract = (IContract)value;
        return true;
      }
      else if (Meta.Meta.Property.Definition.Match(index))
      {
        _definition = (IPropertyDefinition)value;
        return true;
      }
      else if (Meta.Meta.Property.LinkedPropertyInfo.Match(index))
      {
        _linkedPropertyInfo = (ILinkedPropertyInfo)value;
        return true;
      }
      else if (Meta.Meta.Property.Value.Match(index))
      {
        _value = (IPropertyValue)value;
        return true;
      }
      else if (Meta.Meta.Property.IsOwn.Match(index))
      {
        _isOwn = (bool)value;
        return true;
      }
      else if (Meta.Meta.Property.IsLinked.Match(index))
      {
        _isLinked = (bool)value;
        return true;
      }
      else if (Meta.Meta.Property.ContractPropertySource.Match(index))
      {
        _contractPropertySource = (IContractPropertySource)value;
        return true;
      }
      else if (Meta.Meta.Property.Qualifier.Match(index))
      {
        _qualifier = (IPropertyQualifier)value;
        return true;
      }
      else if (Meta.Meta.Property.EvaluationPropertyInfo.Match(index))
      {
        _evaluationPropertyInfo = (IEvaluationPropertyInfo)value;
        return true;
      }
      // No meta member matched, so no field was changed.
      return false;
    }
  }
}

using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using MemberProxy = Welletec.Polynom.Wrapper.Common.Extensions.Model.Members.MemberProxy;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
  /// <summary>
  /// Расширение: Условие сравнения для значения свойства.
  /// </summary>
  public class ComparingConditionForPropValue : ComparingCondition, IComparingConditionForPropValue
  {
    private readonly ISinglePropertyValueOwnerBehavior _singlePropertyValueOwnerBehavior;

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="comparingCondition">comparingCondition</param>
    /// <param name="registry">registry</param>
    /// <param name="subscriptionsManager">subscriptionsManager</param>
    public ComparingConditionForPropValue(
        IComparingConditionForPropValueData comparingCondition,
        IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager) : base(comparingCondition, registry, subscriptionsManager)
    {
      // The behavior is built with this instance as owner, and every ownership member below
      // delegates to it. It must exist before any of those members is used, including the lazily
      // built PropertyValue member.
      _singlePropertyValueOwnerBehavior = Registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateSinglePropertyValueOwnerBehavior(this);
    }

    /// <summary>
    /// The base Data is exposed under the narrower interface. The cast relies on the constructor
    /// having received an IComparingConditionForPropValueData.
    /// </summary>
    new public IComparingConditionForPropValueData Data
    {
      get { return (IComparingConditionForPropValueData)base.Data; }
    }

    ISinglePropertyValueOwnerData ISinglePropertyValueOwner.Data
    {
      get { return Data; }
    }

    private ICalculatedMember<IPropertyValue> _propertyValueMember;
    /// <summary>
    /// property value
    /// </summary>
    public IPropertyValue PropertyValue
    {
      get
      {
        // The computed member is created lazily on first read and then reused. Later reads return
        // its tracked value rather than deriving it again.
        return (_propertyValueMember ??
            (_propertyValueMember =
                Registry.CommonModelRegistry.MembersFactory.CreateCalculatedMember<IPropertyValue>(
                    this, DerivePropertyValue, "PropertyValue",
                    SubscribePropertyValue))).Value;
      }
    }

    private IPropertyValue DerivePropertyValue()
    {
      // The condition holds at most one direct value in use. Only the first entry counts, and an
      // empty collection yields null.
      return DirectPropValueData.FirstOrDefault()?.PropertyValue;
    }

    private IList<IPublisher> SubscribePropertyValue()
    {
      // The collection and the value object inside each existing entry are the dependencies, as
      // given by GetPublishersForPropertyValue.
      return GetPublishersForPropertyValue().ToList();
    }

    /// <summary>
    /// Get DirectValue publishers
    /// </summary>
    public IEnumerable<IPublisher> GetPublishersForPropertyValue()
    {
      yield return this.DirectPropValueData;

      foreach (IDirectPropValue item in this.DirectPropValueData)
      {
        yield return new MemberProxy(item, "PropertyValue");
      }
    }

    /// <summary>
    /// After loading -> property value could be null. If so -> there should be original default value => create it.
    /// </summary>
    public void ReassignValueIfItIsNecessary()
    {
      // Runs after loading. Only when the definition the condition now needs differs from the one
      // held does it act. A null new definition drops the stored value. Any other new definition
      // gets the value reassigned under it, carrying over the current value if there is one.
      IPropertyDefinition newPropDef = ComparingConditionDefinition.GetPropertyDefinitionForPropValueAssignation();

      IPropertyDefinition equalPropertyValuePropDef = PropDef.FirstOrDefault();

      // object.Equals treats two nulls as equal. So a condition with no required definition and no
      // stored one is left untouched.
      if (!object.Equals(newPropDef, equalPropertyValuePropDef))
      {
        if (newPropDef == null)
        {
          RemoveRolePropDef(equalPropertyValuePropDef);
        }
        else
        {
          // PropertyValue is read before the assignment, so the old value is proxied and carried
          // over to the new definition. When there is no current value, a null proxy is passed
          // instead.
          AssignPropertyValue(newPropDef, null, PropertyValue?.ToProxy());
        }
      }
    }

    /// <summary>
    /// Direct value collection
    /// </summary>
    public IModelCollection<IDirectPropValue> DirectPropValueData
    {
      get { return _singlePropertyValueOwnerBehavior.DirectPropValueData; }
    }

    /// <summary>
    /// Property Definition Value collection
    /// </summary>
    public IModelCollection<IPropertyDefinition> PropDef
    {
      get { return _singlePropertyValueOwnerBehavior.PropDef; }
    }

    /// <summary>
    /// On property value changed
    /// </summary>
    /// <param name="oldPropertyValue">oldPropertyValue</param>
    /// <param name="newPropertyValue">newPropertyValue</param>
    /// <param name="concept">concept</param>
    /// <param name="propDef">propDef</param>
    public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef)
    {
    }

    /// <summary>
    /// Ensure role prop def
    /// </summary>
    /// <param name="obj">Property definition</param>
    /// <returns>Direct property value</returns>
    public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj)
    {
      return _singlePropertyValueOwnerBehavior.EnsureRolePropDef(obj);
    }

    /// <summary>
    /// Get role prop def
    /// </summary>
    /// <param name="obj">Property definition</param>
    /// <returns>Direct property value</returns>
    public IDirectPropValue GetRolePropDef(IPropertyDefinition obj)
    {
      return _singlePropertyValueOwnerBehavior.GetRolePropDef(obj);
    }

    /// <summary>
    /// Remove role prop def
    /// </summary>
    /// <param name="obj">Property definition</param>
    /// <returns>true when  removed</returns>
    public bool RemoveRolePropDef(IPropertyDefinition obj)
    {
      return _singlePropertyValueOwnerBehavior.RemoveRolePropDef(obj);
    }

    /// <summary>
    /// Assign property value
    /// </summary>
    /// <param name="propertyDefinition">Property definition</param>
    /// <param name="contract">contract</param>
    /// <param name="proxy">proxy for value</param>
    /// <returns>Assigned property value</returns>
    public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract,
        IPropertyValueProxy proxy)
    {
      // This cast assumes the behavior from the factory also implements
      // ICustomPropertyValueOwnerBehavior. If it does not, the result is null and the call throws
      // NullReferenceException.
      return (_singlePropertyValueOwnerBehavior as ICustomPropertyValueOwnerBehavior)
          .AssignPropertyValue(propertyDefinition, contract, proxy);
    }

#region not needed members
#region ignored
    /// <summary>
    /// <see cref="IPropertyValueOwner"/> data.
    /// </summary>
    ICustomPropertyValueOwnerData IPropertyValueOwner.Data
    {
      get { return this.Data; }
    }
    /// <summary>
    /// <see cref="IPropertyValueOwner"/>. A value can always be assigned.
    /// </summary>
    /// <returns>always true</returns>
    public bool CanAssignPropertyValue()
    {
      return true;
    }
    /// <summary>
    /// <see cref="IPropertyValueOwner"/>. Deletes the property value.
    /// </summary>
    public void DeletePropertyValue()
    {
      _singlePropertyValueOwnerBehavior.DeletePropertyValue();
    }
    /// <summary>
    /// <see cref="IPropertyValueOwner"/>. Ensures the property value.
    /// </summary>
    public void EnsurePropertyValue()
    {
      _singlePropertyValueOwnerBehavior.EnsurePropertyValue();
    }
#endregion

#region needed

    /// <summary>
    /// <see cref="IPropertyValueOwner"/>. Property definition used for value assignation.
    /// </summary>
    /// <returns>property definition</returns>
    public IPropertyDefinition GetPropertyDefinition()
    {
      // This is the same lookup ReassignValueIfItIsNecessary compares against. Both agree on which
      // definition the value belongs to.
      return ComparingConditionDefinition.GetPropertyDefinitionForPropValueAssignation();
    }
    /// <summary>
    /// <see cref="IPropertyValueOwner"/>. Assigns the property value.
    /// </summary>
    /// <param name="proxy">proxy for assigned value</param>
    public void AssignPropertyValue(IPropertyValueCommon proxy)
    {
      _singlePropertyValueOwnerBehavior.AssignPropertyValue(proxy);
    }
#endregion
#endregion
  }
}

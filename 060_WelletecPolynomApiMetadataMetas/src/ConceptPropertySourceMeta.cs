/*
 * Describes a concept's property source by extending ContractPropertySourceMeta. All eight
 * constructor arguments are passed unchanged to the base constructor, and this type registers no
 * interfaces itself. It then adds two attributes and three operations, and because the base call
 * runs first, each of these comes after every member the base registers.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Источник характеристики концепта.
  /// </summary>
  public class ConceptPropertySourceMeta : ContractPropertySourceMeta
  {
    public ConceptPropertySourceMeta(
        ObjectType objectType,
        IntfSinglePropertyValueOwnerMeta intfSinglePropertyValueOwnerMeta,
        IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
        IntfPropertyQualifierMeta intfPropertyQualifierMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
        IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta,
        IntfFormulaTargetQualifierMeta intfFormulaTargetQualifierMeta,
        IntfSearchConditionTargetQualifierMeta intfSearchConditionTargetQualifierMeta)
      : base(objectType, intfSinglePropertyValueOwnerMeta, intfPropertyValueOwnerMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbsoluteCodeableApiObjectMeta, intfFormulaTargetQualifierMeta, intfSearchConditionTargetQualifierMeta)
    {
      // IsInherited is registered with the DerivedAttribute kind, as are CurrentType, IsEnabled
      // and PropertyValue in the sibling metas.
      IsInherited = RegisterAttributeMeta("IsInherited", MemberTypes.DerivedAttribute);
      // Concept uses the RoleDefault kind instead of the plain Role kind that ConceptMeta uses for
      // SuperConcept.
      Concept = RegisterAttributeMeta("Concept", MemberTypes.RoleDefault);
      // All three operations here use OperationOptions.None; ConceptMeta marks only
      // DeleteWithSubConcepts as Unsafe.
      Statistic = RegisterOperationMeta("Statistic", OperationOptions.None);
      SetDisplayNameIncludingInheritorsByNewDisplayName = RegisterOperationMeta("SetDisplayNameIncludingInheritorsByNewDisplayName", OperationOptions.None);
      // Registered under the same string as its property name, following the convention every
      // registration in these metas keeps.
      AssignLinkedPropertyByOtherEndLinkableItemAndThisEndLinkableItem = RegisterOperationMeta("AssignLinkedPropertyByOtherEndLinkableItemAndThisEndLinkableItem", OperationOptions.None);
    }

    /// <summary>
    /// Признак наследования. 
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta IsInherited { get; }

    /// <summary>
    /// Концепт.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Concept { get; }

    /// <summary>
    /// Рассчитать статистику.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta Statistic { get; }

    /// <summary>
    /// Задать отображаемое имя (вместе с наследниками) по новому отображаемому имени.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta SetDisplayNameIncludingInheritorsByNewDisplayName { get; }

    /// <summary>
    /// Назначить связанную характеристику по связываемому элемент-другого конца и связываемому элемент-этого конца.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignLinkedPropertyByOtherEndLinkableItemAndThisEndLinkableItem { get; }
  }
}

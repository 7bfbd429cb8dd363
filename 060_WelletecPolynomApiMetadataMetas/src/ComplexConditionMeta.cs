namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Сложное условие выбора соответствия.
  /// </summary>
  public class ComplexConditionMeta : ConditionMeta
  {
    /// <summary>
    /// Interface registration is delegated to ConditionMeta through the base call.
    /// </summary>
    public ComplexConditionMeta(
        ObjectType objectType,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
      : base(objectType, intfDeleteableApiObjectMeta, intfPropertyOwnerScopeMeta, intfAbleToHaveIdMeta)
    {
      // IntersectionType is a stored attribute that decides how the nested conditions combine.
      IntersectionType = RegisterAttributeMeta("IntersectionType", MemberTypes.Attribute);
      Conditions = RegisterCollectionMeta("Conditions");
      // Adding and removing nested conditions changes the object, so both are marked Unsafe.
      AddConditionByCondition = RegisterOperationMeta("AddConditionByCondition", OperationOptions.Unsafe);
      RemoveConditionByCondition = RegisterOperationMeta("RemoveConditionByCondition", OperationOptions.Unsafe);
      // The two Create operations are registered with no options even though they build new
      // objects. Each name lists its parameters in order, so renaming the property also means
      // changing the string.
      CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType = RegisterOperationMeta("CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType", OperationOptions.None);
      CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType = RegisterOperationMeta("CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType", OperationOptions.None);
    }

    /// <summary>
    /// Способ комбинирования условных выражений, в которые входит данное условие.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta IntersectionType { get; }

    /// <summary>
    /// Вложенные простые условия.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta Conditions { get; }

    /// <summary>
    /// Добавить простого условия к условию.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta AddConditionByCondition { get; }

    /// <summary>
    /// Удалить простое условия из условия.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta RemoveConditionByCondition { get; }

    /// <summary>
    /// Создать условие выбора соответствия по договору, определению, операции, данные, концу определения, опциям, идентификатор и типу хранения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType { get; }

    /// <summary>
    /// Создать условие выбора соответствия по применителю квалификатора установки значения, операции, данные, опциям, идентификатор и типу хранения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType { get; }
  }
}

/*
 * Extends PropertyDefinitionMeta for an optic property definition. All nine interface metas
 * received are forwarded to the base constructor in parameter order, and none are registered here.
 * This class adds only four operations, each registered with OperationOptions.None and kept in a
 * get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.OpticPropertyDefinition"/>.
	/// </summary>
	public class OpticPropertyDefinitionMeta : PropertyDefinitionMeta
	{
		/// <summary>
		/// Each interface meta is only forwarded, so this parameter list mirrors the base
		/// constructor's argument list one to one.
		/// </summary>
		public OpticPropertyDefinitionMeta(
			ObjectType objectType,
			IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
			IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
			IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta,
			IntfBaseGroupMemberMeta intfBaseGroupMemberMeta,
			IntfPropertyQualifierMeta intfPropertyQualifierMeta,
			IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
			IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
			IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
			IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta)
			: base(
				objectType,
				intfDeleteableApiObjectMeta,
				intfCodeableApiObjectMeta,
				intfAbsoluteCodeableApiObjectMeta,
				intfBaseGroupMemberMeta,
				intfPropertyQualifierMeta,
				intfAbleToHaveIdMeta,
				intfAbleToHaveChangeableNameMeta,
				intfAbleToHaveNameMeta,
				intfAbleToHaveDescriptionMeta)
		{
			// The first two assign operations differ only by the WideOperation part of their
			// names. Both names list the six optic values Ambient, Diffuse, Emission, Shininess,
			// Specularity and Transparency, the same six attributes OpticPropertyValueMeta
			// registers.
			this.AssignOpticPropertyValueByOwnerAndContractAndAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency = this.RegisterOperationMeta("AssignOpticPropertyValueByOwnerAndContractAndAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency", OperationOptions.None);
			this.AssignOpticPropertyValueByWideOperationAndOwnerAndContractAndAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency = this.RegisterOperationMeta("AssignOpticPropertyValueByWideOperationAndOwnerAndContractAndAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency", OperationOptions.None);
			// The third assign operation takes its values as Data. The create operation's name
			// carries the same six optic values as the first two assign operations.
			this.AssignOpticPropertyValueByOwnerAndContractAndData = this.RegisterOperationMeta("AssignOpticPropertyValueByOwnerAndContractAndData", OperationOptions.None);
			this.CreateOpticPropertyValueDataByAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency = this.RegisterOperationMeta("CreateOpticPropertyValueDataByAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency", OperationOptions.None);
		}

		public OperationMeta AssignOpticPropertyValueByOwnerAndContractAndAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency { get; }
		public OperationMeta AssignOpticPropertyValueByWideOperationAndOwnerAndContractAndAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency { get; }
		public OperationMeta AssignOpticPropertyValueByOwnerAndContractAndData { get; }
		public OperationMeta CreateOpticPropertyValueDataByAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency { get; }
	}
}

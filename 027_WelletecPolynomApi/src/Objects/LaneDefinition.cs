/*
 * Describes a lane definition as a read-only proxy. Every property fetches its value with
 * RequestData or EnsureManagedCollection under a Meta.LaneDefinition descriptor and keeps it in a
 * private backing field passed by reference. No property has a setter, so values reach the fields
 * either through those requests or through SetValue, which the base class calls with a byte index.
 * SetValue lets the base claim the index first, then tries the descriptors in a fixed order and
 * stops at the first match. The class overrides SetValue but not GetValue, so indexed reads are
 * handled by the base alone.
 */
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Collections;

namespace Welletec.Polynom.Api.Objects
{
    using Welletec.Polynom.Api.Metadata.Base;

    /// <summary>
    /// Описание дорожки.
    /// </summary>
    internal class LaneDefinition : ApiObject, ILaneDefinition
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="apiObjectMeta">Метаданные объекта.</param>
        /// <param name="objectId">Идентификатор.</param>
        public LaneDefinition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Тип (Назначение) дорожки.
        /// </summary>
        public LaneDefinitionType LaneDefinitionType
        {
            get
            {
                return RequestData(Meta.LaneDefinition.LaneDefinitionType, ref _laneDefinitionType);
            }
        }
        /// <summary>
        /// Value-type backing fields such as this one and the four flags hold their default until a
        /// value is stored in them, so a default value does not by itself show that data was
        /// received.
        /// </summary>
        private LaneDefinitionType _laneDefinitionType;

        /// <summary>
        /// Характер дорожки.
        /// </summary>
        public string Nature
        {
            get
            {
                // Nature is a free string; the four IsNature flags below are requested under their
                // own descriptors, and nothing in this class derives them from Nature.
                return RequestData(Meta.LaneDefinition.Nature, ref _nature);
            }
        }
        private string _nature;

        /// <summary>
        /// Права дорожки.
        /// </summary>
        public LanePermissions Permissions
        {
            get
            {
                return RequestData(Meta.LaneDefinition.Permissions, ref _permissions);
            }
        }
        private LanePermissions _permissions;

        /// <summary>
        /// Определение делового процесса.
        /// </summary>
        public IBusinessProcessDefinition BusinessProcessDefinition
        {
            get
            {
                return RequestData(Meta.LaneDefinition.BusinessProcessDefinition, ref _businessProcessDefinition);
            }
        }
        private IBusinessProcessDefinition _businessProcessDefinition;

        /// <summary>
        /// Описания элементов деловых процессов. [readonly]
        /// </summary>
        public IApiReadOnlyCollection<IBusinessProcessItemDefinition> BusinessProcessItemDefinitions
        {
            get
            {
                // As in Lane, the field is a non-generic ManagedApiCollection, and the element
                // type comes from this call.
                return EnsureManagedCollection<IBusinessProcessItemDefinition>(Meta.LaneDefinition.BusinessProcessItemDefinitions, ref _businessProcessItemDefinitions);
            }
        }
        private ManagedApiCollection _businessProcessItemDefinitions;

        /// <summary>
        /// Данная дорожка является инициирующей.
        /// </summary>
        public bool IsNatureInitiation
        {
            get
            {
                // Each flag is fetched independently, so several flags, or none, may be true at
                // once as far as this class is concerned.
                return RequestData(Meta.LaneDefinition.IsNatureInitiation, ref _isNatureInitiation); ;
            }
        }
        private bool _isNatureInitiation;

        /// <summary>
        /// Данная дорожка является исполнительской.
        /// </summary>
        public bool IsNatureExecution
        {
            get
            {
                return RequestData(Meta.LaneDefinition.IsNatureExecution, ref _isNatureExecution); ;
            }
        }
        private bool _isNatureExecution;

        /// <summary>
        /// Данная дорожка является согласовательной.
        /// </summary>
        public bool IsNatureApproving
        {
            get
            {
                return RequestData(Meta.LaneDefinition.IsNatureApproving, ref _isNatureApproving); ;
            }
        }
        private bool _isNatureApproving;

        /// <summary>
        /// Данная дорожка является заключительной.
        /// </summary>
        public bool IsNatureFinish
        {
            get
            {
                return RequestData(Meta.LaneDefinition.IsNatureFinish, ref _isNatureFinish); ;
            }
        }
        private bool _isNatureFinish;

        #region Дополнительные методы

        #region SetValue

        /// <inheritdoc/>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) { return true; }

            // The first descriptor that matches wins and the remaining checks are skipped, so the
            // order only matters if two descriptors could match the same index.
            if (Meta.LaneDefinition.LaneDefinitionType.Match(index)) { _laneDefinitionType = (LaneDefinitionType)value; return true; }
            // A null value leaves Nature null; a non-string value throws InvalidCastException.
            if (Meta.LaneDefinition.Nature.Match(index)) { _nature = (string)value; return true; }
            if (Meta.LaneDefinition.Permissions.Match(index)) { _permissions = (LanePermissions)value; return true; }
            if (Meta.LaneDefinition.BusinessProcessDefinition.Match(index)) { _businessProcessDefinition = (IBusinessProcessDefinition)value; return true; }
            // Unboxing into a bool field throws NullReferenceException on null and
            // InvalidCastException on any other type, so a matched flag index must carry a boxed
            // bool.
            if (Meta.LaneDefinition.IsNatureInitiation.Match(index)) { _isNatureInitiation = (bool)value; return true; }
            if (Meta.LaneDefinition.IsNatureExecution.Match(index)) { _isNatureExecution = (bool)value; return true; }
            if (Meta.LaneDefinition.IsNatureApproving.Match(index)) { _isNatureApproving = (bool)value; return true; }
            if (Meta.LaneDefinition.IsNatureFinish.Match(index)) { _isNatureFinish = (bool)value; return true; }

            // Reached when neither the base nor any of the eight descriptors claims the index; the
            // value is then not stored anywhere.
            return false;
        }

        #endregion

        #endregion
    }
}

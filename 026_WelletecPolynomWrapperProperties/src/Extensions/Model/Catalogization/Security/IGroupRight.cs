using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Право на доступ к группе в каталоге мулитисвойств в системе защиты
    /// </summary>
    public interface IGroupRight : IStructureRight
    {
        /// <summary>
        /// Является ли право для этой группы переопределенным
        /// true - переопределённое
        /// false - не переопределённое
        /// </summary>
        bool IsOverridden { get; set; }

        /// <summary>
        /// При изменении предка право должно переопределится снова.
        /// </summary>
        void OnParentRightChanged();
    }
}

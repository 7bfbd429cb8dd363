using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity
{
    /// <summary>
    /// The derived column names reached from the runtime ends themselves.
    /// </summary>
    public static class DerivedColumnNamesExtensions
    {
        public static string IndexColumnName(this IRunTimeAssociationEnd end) => DerivedColumnNames.IndexColumnName(end);

        public static string IndexColumnName(this IRunTimeRole role) => DerivedColumnNames.IndexColumnName(role);
    }
}

namespace Welletec.Polynom.Engine.Core.Entity
{
    /// <summary>
    /// Navigation between the roles of one association.
    /// </summary>
    public static class RunTimeRoleExtensions
    {
        /// <summary>
        /// For a role that runs through an association class, the owner's role toward the far end
        /// of that association; any other role is its own to-many end.
        /// </summary>
        public static IRunTimeRole GetToManyEndRole(this IRunTimeRole role)
        {
            var info = role.AssociationClassInfo;
            return info?.TargetEnd != null && role.Owner is IRunTimeClassifier owner && owner.TryGetRole(info.TargetEnd, out var target)
                ? target
                : role;
        }
    }
}

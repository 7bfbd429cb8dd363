using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
    /// <summary>
    /// The engine-internal members of <see cref="CoreObject"/>, reached through an
    /// <see cref="ICoreObject"/> the engine itself created.
    /// </summary>
    internal static class CoreObjectPrivateExtensions
    {
        public static IManyEndMember GetManyEndMember(this ICoreObject obj, int index) => ((CoreObject)obj).GetManyEndMember(index);

        public static IManyEndMember GetManyEndMember(this ICoreObject obj, IRunTimeRole role) => ((CoreObject)obj).GetManyEndMember(role);

        public static void SetReference(this ICoreObject obj, IRunTimeRole role, CoreObjectIdentifier value) => ((CoreObject)obj).SetReference(role, value);

        public static void SetReference(this ICoreObject obj, IRunTimeRole role, ICoreObject value) => ((CoreObject)obj).SetReference(role, value);

        public static ICoreObject? GetValueByRole(this ICoreObject obj, IRunTimeRole role, bool fetch = true,
            DataObjectLoadType loadType = DataObjectLoadType.Normal, bool raiseException = false) =>
            ((CoreObject)obj).GetValueByRole(role, fetch, loadType, raiseException);

        public static void SetDeleting(this ICoreObject obj) => ((CoreObject)obj).SetDeleting();

        public static bool IsAssociationClass(this ICoreObject obj) => ((CoreObject)obj).IsAssociationClass();

        public static bool IsEmpty(this ICoreObject obj) => obj == null || obj.Identifier.IsEmpty;

        public static bool SetCurrent(this ICoreObject obj) => ((CoreObject)obj).SetCurrent();

        public static bool SetModified(this ICoreObject obj) => ((CoreObject)obj).SetModified();

        public static bool SetDeleted(this ICoreObject obj) => ((CoreObject)obj).SetDeleted();

        public static bool SetDisconnected(this ICoreObject obj) => ((CoreObject)obj).SetDisconnected();
    }
}
